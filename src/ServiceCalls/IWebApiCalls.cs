using System.Collections.Generic;
using VELVONIA.Models;
using Plugin.Connectivity;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Version.Plugin;


namespace VELVONIA.ServiceCalls
{
    /// <summary>
    /// Calls to the member web service. Every call is async and needs a network connection.
    /// </summary>
    public interface IWebApiCalls
    {
        /// <summary>
        /// This method calls LoginWebApi service and returns the memberdetails for the given login credentials.
        /// </summary>
        /// <returns>Returns Member object</returns>
        Task<Member> Login(Member oMember);

        /// <summary>
        /// This method calls GetActivities web api service and returns all types of activities
        /// </summary>        
        /// <returns>Returns Activity object</returns>
        Task<List<Activity>> GetActivities();

        /// <summary>
        /// This method calls GetMyCPDScore WebApi service and returns the member's CPD score
        /// </summary>
        /// <returns>Returns MyCPDScore object</returns>
        Task<MyCPDScore> GetMyCPDScore(Member oMember);

        /// <summary>
        /// This method calls the SavePointRequest WebAPIService and saves the data.
        /// </summary>
        /// <returns>Returns Saved or not</returns>
        Task<string> SavePointRequestData(PointsRequest oPointRequest, byte[] bImageData, byte[] bFileData, string strActualFileName, string strActualImageName, string strDateFormat);
      
        /// <summary>
        /// This method calls the GetMembersYearlyData and returns all the CPD activity data of a particular user for a particular year.
        /// </summary>
        /// <returns>Returns YearlyData object</returns>
        Task<List<YearlyData>> GetMembersYearlyData(Member oMember);
        
        /// <summary>
        /// This method calls the GetMyCurrentYearData webapiservice and returns the data for the report screen after login.
        /// </summary>
        /// <returns>Returns YearlyData object</returns>
        Task<List<YearlyData>> GetMyActivityList();

        /// <summary>
        /// This methods calls the ResetPasswordWebapi services and saves new password
        /// </summary>
        /// <returns>Returns reset message</returns>
        Task<string> ResetPassword(Member oMember);

        /// <summary>
        /// This method calls the Reset webapi service.
        /// </summary>
        Task<string> Reset(Member oMember);


        /// <summary>
        /// Checks whether the member's email is registered; returns the service's reply text.
        /// </summary>
        Task<string> EmailExist(Member oMember);

        Task<MyVELVONIAScore> GetMyScore(Member oMember);

        /// <summary>
        /// Takes the same attachment parameters as SavePointRequestData, but for a contact request.
        /// </summary>
        Task<string> SaveContactData(ContactModel oCRequest, byte[] bImageData, byte[] bFileData, string strActualFileName, string strActualImageName, string strDateFormat);

        Task<string> SendResetLink(Member oMember);

        /// <summary>
        /// Sends a client error and stack trace to the service; returns whether it was stored.
        /// </summary>
        Task<bool> ErrorlogEntry(string strMessage, string strStackTrace, string strUserId);

        /// <summary>
        /// Reports whether the network is good enough for service calls, which goes beyond just
        /// being connected.
        /// </summary>
        Task<bool> CheckForGoodConnectivity();

    }
}
