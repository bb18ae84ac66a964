namespace V1Installer.Models.ApiModels
{
    /// <summary>
    /// The installer API's reply: Result is meaningful only when Success is true, Message tells why
    /// otherwise.
    /// </summary>
    public class ApiResponse<T>
    {
        public bool Success { get; set; }

        public T Result { get; set; }

        public string Message { get; set; }
    }
}
