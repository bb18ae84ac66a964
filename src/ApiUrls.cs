/*
 * Holds shared installer settings: the API base address, the endpoint URLs, one HttpClient that
 * sends the auth header, user-facing messages and the registry key names. The endpoint strings and
 * the client are built once, when the class is first used.
 */
using System;
using System.Net.Http;

public static class ApiUrls
{
    /// <summary>
    /// The environment variable V1INSTALLER_API_BASE points the installer at another server.
    /// </summary>
    public static string Base = Environment.GetEnvironmentVariable("V1INSTALLER_API_BASE") ?? "https://installer-api.example";

    public static readonly string ApiAuthKey = "<API_AUTH_KEY>";

    public static readonly string ApiAuthHeaderName = "AuthKey";

    /// <summary>
    /// Built from Base when the class is initialized, so assigning Base afterwards leaves this and
    /// the other endpoint URLs unchanged.
    /// </summary>
    public static readonly string DepartmentsApi = $"{Base}/api/v1/Department";

    public static readonly string RolesApi = $"{Base}/api/v1/Role";

    public static readonly string RegistrationApi = $"{Base}/api/v1/Registration/";

    public static readonly string ValidateRegistrationApi = $"{Base}/api/v1/Registration/validate";

    public static readonly string SupportFormUrl = $"{Base}/support";

    /// <summary>
    /// Declared after ApiAuthHeaderName and ApiAuthKey because static fields initialize in
    /// declaration order. If it were created earlier, those fields would still be null when the
    /// header is added.
    /// </summary>
    public static readonly HttpClient ApiClient = CreateBaseHttpClient();

    public static readonly string SomethingWentWrongMessage = "Bad Action: Some of the entered information seems incorrect. Please make sure all fields are filled and the License Key is correct." + Environment.NewLine + Environment.NewLine + "Need help? Use our online form to submit a support request, and someone on our team will respond promptly.";

    /// <summary>
    /// Holds the same message with the support form URL added on a new line.
    /// </summary>
    public static readonly string SomethingWentWrongMessageCLI = $"{SomethingWentWrongMessage}{Environment.NewLine}{SupportFormUrl}";

    public static readonly string SubKey = @"TORNEREXRevitExternal";

    public static readonly string KeyName = @"TORNEREXRevitExternalRegistrationKeyId";

    public static readonly string RevitIsOpenErrorMessage = "The installer encountered an issue when installing.\nPlease close Revit before installing or updating the TORNEREX Tools extension.";

    private static HttpClient CreateBaseHttpClient()
    {
        return new HttpClient()
        {
            DefaultRequestHeaders = { { ApiAuthHeaderName, ApiAuthKey } },
        };
    }
}
