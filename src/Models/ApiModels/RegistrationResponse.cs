namespace V1Installer.Models.ApiModels
{
    public class RegistrationResponse : ApiResponse<Registration>
    {
    }

    public class Registration
    {
        /// <summary>
        /// The registration id, stored in the registry and sent back to validate an update.
        /// </summary>
        public string Id { get; set; }
    }
}
