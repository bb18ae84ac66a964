/*
 * Fetches a list of strings from an API endpoint with a blocking GET and unwraps it from the
 * ApiResponse envelope.
 */
using Newtonsoft.Json;
using V1Installer.Models.ApiModels;
using System.Collections.Generic;
using System.Net.Http;

namespace V1Installer
{
    public static class ApiLoader
    {
        public static List<string> LoadData(string apiUrl)
        {
            // This empty list is returned when the status is not a success, when the body
            // deserializes to null, or when Success is false.
            var listOfString = new List<string>();
            var responseMessage = ApiUrls.ApiClient.GetAsync(apiUrl).Result;
            if (responseMessage.IsSuccessStatusCode)
            {
                var content = responseMessage.Content.ReadAsStringAsync().Result;
                var apiData = JsonConvert.DeserializeObject<ApiResponse<List<string>>>(content);

                if (apiData != null && apiData.Success)
                {
                    listOfString = apiData.Result;
                }
            }

            return listOfString;
        }
    }
}
