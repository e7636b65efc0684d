using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VELVONIA.Helpers;
using VELVONIA.Models;

namespace VELVONIA.ServiceCalls
{
    /// <summary>
    /// Calls the member web service: JSON over HTTP to Settings.strWebServiceUrl followed by the
    /// call's name. A call gets a JSON body by POST, or is a GET when it has nothing to send. No
    /// call throws: when the service does not answer, times out or refuses, objects, lists and
    /// strings come back null, bools false, and CheckLatestVersion "".
    /// </summary>
    public class WebApiCalls : IWebApiCalls
    {
        /// <summary>
        /// One client for the app's lifetime. It keeps the platform's default proxy handling, so a
        /// proxy set for the device (or the http_proxy environment variable) is honoured.
        /// </summary>
        private static readonly HttpClient oClient = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        public Task<Member> Login(Member oMember)
        {
            return CallAsync<Member>("Login", oMember);
        }

        public Task<List<Activity>> GetActivities()
        {
            return CallAsync<List<Activity>>("GetActivities", null);
        }

        public Task<MyCPDScore> GetMyCPDScore(Member oMember)
        {
            return CallAsync<MyCPDScore>("GetMyCPDScore", oMember);
        }

        /// <summary>
        /// Sends the request's fields with ImageData, FileData, ActualFileName, ActualImageName and
        /// DateFormat beside them; the reply is "OK,{id},{activity name}" or an error text.
        /// </summary>
        public Task<string> SavePointRequestData(PointsRequest oPointRequest, byte[] bImageData, byte[] bFileData, string strActualFileName, string strActualImageName, string strDateFormat)
        {
            return CallAsync<string>("SavePointRequest", WithAttachments(oPointRequest, bImageData, bFileData, strActualFileName, strActualImageName, strDateFormat));
        }

        public Task<List<YearlyData>> GetMembersYearlyData(Member oMember)
        {
            return CallAsync<List<YearlyData>>("GetMembersYearlyData", oMember);
        }

        /// <summary>
        /// The member comes from the "MembershipID" setting, and the page from the "StartIndex" and
        /// "EndIndex" settings (0-based, inclusive) when they hold a number; without them the
        /// whole current year is returned.
        /// </summary>
        public Task<List<YearlyData>> GetMyActivityList()
        {
            var oRequest = new Dictionary<string, object>();
            int iValue;
            int.TryParse(Settings.GetValuewithKey("MembershipID"), out iValue);
            oRequest["MembershipID"] = iValue;
            foreach (string strKey in new[] { "StartIndex", "EndIndex" })
            {
                if (int.TryParse(Settings.GetValuewithKey(strKey), out iValue))
                {
                    oRequest[strKey] = iValue;
                }
            }
            return CallAsync<List<YearlyData>>("GetMyCurrentYearData", oRequest);
        }

        public Task<string> ResetPassword(Member oMember)
        {
            return CallAsync<string>("ResetPassword", oMember);
        }

        public Task<string> Reset(Member oMember)
        {
            return CallAsync<string>("Reset", oMember);
        }

        /// <summary>
        /// The reply is "notfound" for an unknown email address.
        /// </summary>
        public Task<string> EmailExist(Member oMember)
        {
            return CallAsync<string>("EmailExist", oMember);
        }

        public Task<MyVELVONIAScore> GetMyScore(Member oMember)
        {
            return CallAsync<MyVELVONIAScore>("GetMyScore", oMember);
        }

        public Task<string> SaveContactData(ContactModel oCRequest, byte[] bImageData, byte[] bFileData, string strActualFileName, string strActualImageName, string strDateFormat)
        {
            return CallAsync<string>("SaveContactData", WithAttachments(oCRequest, bImageData, bFileData, strActualFileName, strActualImageName, strDateFormat));
        }

        public Task<string> SendResetLink(Member oMember)
        {
            return CallAsync<string>("SendResetLink", oMember);
        }

        public Task<bool> ErrorlogEntry(string strMessage, string strStackTrace, string strUserId)
        {
            return CallAsync<bool>("ErrorlogEntry", new { Message = strMessage, StackTrace = strStackTrace, UserId = strUserId });
        }

        /// <summary>
        /// True only when the service answers the light CheckLatestVersion call successfully
        /// within 5 seconds.
        /// </summary>
        public async Task<bool> CheckForGoodConnectivity()
        {
            using (var oTimeout = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                return await SendAsync("CheckLatestVersion", null, oTimeout.Token).ConfigureAwait(false) != null;
            }
        }

        /// <summary>
        /// Gives "version*iOS store link*Android store link", or "" when the service gave no
        /// answer.
        /// </summary>
        public static async Task<string> CheckLatestVersion()
        {
            return await CallAsync<string>("CheckLatestVersion", null).ConfigureAwait(false) ?? "";
        }

        /// <summary>
        /// Records the member's device and app version; the reply is not needed, and a failure is
        /// ignored.
        /// </summary>
        public static Task SaveAppDetails(Member oMember)
        {
            return CallAsync<string>("SaveAppDetails", oMember);
        }

        /// <summary>
        /// Mails the help request with its attachments; true when the mail went.
        /// </summary>
        public static Task<bool> Email_HelpRequired(ContactModel oContact)
        {
            return CallAsync<bool>("Email_HelpRequired", oContact);
        }

        /// <summary>
        /// Sends oBody as JSON and reads the reply as T: for a string, the reply text itself (or
        /// the JSON string it holds). Gives default(T) when no success answer came or it did not
        /// read.
        /// </summary>
        private static async Task<T> CallAsync<T>(string strName, object oBody)
        {
            string strReply = await SendAsync(strName, oBody, CancellationToken.None).ConfigureAwait(false);
            if (strReply == null)
            {
                return default(T);
            }
            try
            {
                if (typeof(T) == typeof(string) && !strReply.StartsWith("\"", StringComparison.Ordinal))
                {
                    return (T)(object)strReply;
                }
                return JsonConvert.DeserializeObject<T>(strReply);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// POSTs oBody as JSON (a GET when it is null) to the named call; gives the reply text, or
        /// null on any failure or non-success status.
        /// </summary>
        private static async Task<string> SendAsync(string strName, object oBody, CancellationToken oToken)
        {
            try
            {
                string strUrl = Settings.strWebServiceUrl + strName;
                HttpResponseMessage oResponse;
                if (oBody == null)
                {
                    oResponse = await oClient.GetAsync(strUrl, oToken).ConfigureAwait(false);
                }
                else
                {
                    using (var oContent = new StringContent(JsonConvert.SerializeObject(oBody), Encoding.UTF8, "application/json"))
                    {
                        oResponse = await oClient.PostAsync(strUrl, oContent, oToken).ConfigureAwait(false);
                    }
                }
                using (oResponse)
                {
                    if (!oResponse.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    return await oResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The model's fields with the attachment bytes (base64 in the JSON), their names and the
        /// device date format beside them; null attachments are left out.
        /// </summary>
        private static JObject WithAttachments(object oModel, byte[] bImageData, byte[] bFileData, string strActualFileName, string strActualImageName, string strDateFormat)
        {
            JObject oRequest = oModel == null ? new JObject() : JObject.FromObject(oModel);
            oRequest.Merge(JObject.FromObject(new
            {
                ImageData = bImageData,
                FileData = bFileData,
                ActualFileName = strActualFileName,
                ActualImageName = strActualImageName,
                DateFormat = strDateFormat
            }));
            return oRequest;
        }
    }
}
