/*
 * Static access to persisted key/value strings through CrossSettings.Current. Plain string
 * properties read from fixed keys and return a fallback value when the key is missing. The model
 * and list properties are stored as JSON: a get checks ContainsKey, reads the raw string with
 * GetValuewithKey and deserializes it, returning null if the key is absent. Each get therefore
 * builds a new object. Changing a returned list is not saved until the property is assigned again.
 */
using VELVONIA.Models;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace VELVONIA.Helpers
{
    public class Settings
    {

        #region Setting Constants

        /// <summary>
        /// The key and default used only by GeneralSettings.
        /// </summary>
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        #endregion


        /// <summary>
        /// Reads CrossSettings.Current on every access; this class keeps no reference of its own.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }

        /// <summary>
        /// Adds the key or overwrites its existing value.
        /// </summary>
        public static void SetValuewithKey(string strKey, string oValue)
        {
            AppSettings.AddOrUpdateValue(strKey, oValue);

        }
        /// <summary>
        /// Returns "" when the key is missing. If the lookup throws, the exception is swallowed and
        /// null is returned, because value starts as null.
        /// </summary>
        public static string GetValuewithKey(string strKey)
        {
            string value = null;
            try
            {
                value = AppSettings.GetValueOrDefault(strKey, string.Empty);
            }
            catch (Exception ex) { }
            return value;
        }
        /// <summary>
        /// The result starts as true, so a lookup that throws is reported as the key being present.
        /// </summary>
        public static bool ContainsKey(string strKey)
        {
            bool value = true;
            try
            {
                value = AppSettings.Contains(strKey);
            }
            catch (Exception ex) { }
            return value;
        }

        public static string strImagePath
        {
            get
            {
                return AppSettings.GetValueOrDefault("strImagePath", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("strImagePath", value);
            }
        }

        /// <summary>
        /// Assigning null stores the JSON text "null", which later reads back as null. The key then
        /// counts as present but gives no object.
        /// </summary>
        public static VELVONIA.Models.MyCPDScore myCPDScoreData
        {
            get
            {
                if (VELVONIA.Helpers.Settings.ContainsKey("myCPDScoreData"))
                {
                    return JsonConvert.DeserializeObject<VELVONIA.Models.MyCPDScore>(VELVONIA.Helpers.Settings.GetValuewithKey("myCPDScoreData"));
                }
                else
                {
                    return null;
                }
            }
            set { VELVONIA.Helpers.Settings.SetValuewithKey("myCPDScoreData", JsonConvert.SerializeObject(value)); }
        }

        /// <summary>
        /// Same JSON round trip as myCPDScoreData, using the "PointsListData" key.
        /// </summary>
        public static List<Activity> PointsListData
        {
            get
            {
                if (VELVONIA.Helpers.Settings.ContainsKey("PointsListData"))
                {
                    return JsonConvert.DeserializeObject<List<Activity>>(VELVONIA.Helpers.Settings.GetValuewithKey("PointsListData"));
                }
                else
                {
                    return null;
                }
            }
            set { VELVONIA.Helpers.Settings.SetValuewithKey("PointsListData", JsonConvert.SerializeObject(value)); }
        }

        /// <summary>
        /// Stores YearlyData records as JSON under "MyActivityListData"; returns null until the
        /// list is first saved.
        /// </summary>
        public static List<YearlyData> MyActivityListData
        {
            get
            {
                if (VELVONIA.Helpers.Settings.ContainsKey("MyActivityListData"))
                {
                    return JsonConvert.DeserializeObject<List<YearlyData>>(VELVONIA.Helpers.Settings.GetValuewithKey("MyActivityListData"));
                }
                else
                {
                    return null;
                }
            }
            set { VELVONIA.Helpers.Settings.SetValuewithKey("MyActivityListData", JsonConvert.SerializeObject(value)); }
        }
        
        /// <summary>
        /// Kept under its own key, so it is stored apart from PointsListData even though both hold
        /// Activity lists.
        /// </summary>
        public static List<Activity> ClaimPointsListData
        {
            get
            {
                if (VELVONIA.Helpers.Settings.ContainsKey("ClaimPointsListData"))
                {
                    return JsonConvert.DeserializeObject<List<Activity>>(VELVONIA.Helpers.Settings.GetValuewithKey("ClaimPointsListData"));
                }
                else
                {
                    return null;
                }
            }
            set { VELVONIA.Helpers.Settings.SetValuewithKey("ClaimPointsListData", JsonConvert.SerializeObject(value)); }
        }

        /// <summary>
        /// A flag stored as text; it reads as "" until it is first set.
        /// </summary>
        public static string isToastVisible
        {
            get
            {
                return AppSettings.GetValueOrDefault("isToastVisible", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("isToastVisible", value);
            }
        }


        /// <summary>
        /// A flag stored as text. The default is the string "false", so a reader must compare
        /// strings rather than parse a bool.
        /// </summary>
        public static string isIOSNotificationSend
        {
            get
            {
                return AppSettings.GetValueOrDefault("isIOSNotificationSend", "false");
            }
            set
            {
                AppSettings.AddOrUpdateValue("isIOSNotificationSend", value);
            }
        }
        /// <summary>
        /// Empty until it is assigned.
        /// </summary>
        public static string strWebServiceUrl
        {
            get
            {
                return AppSettings.GetValueOrDefault("strWebServiceUrl", string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue("strWebServiceUrl", value);
            }
        }

        /// <summary>
        /// The value is stored as JSON, so a height of "300" is saved as "\"300\"" with quotes.
        /// Reading the key directly with GetValuewithKey returns the quoted text; this property
        /// strips the quotes. It returns "0" when the key is absent.
        /// </summary>
        public static string KeyboardHeight
        {
            get
            {
                if (VELVONIA.Helpers.Settings.ContainsKey("KeyboardHeight"))
                {
                    return JsonConvert.DeserializeObject<string>(VELVONIA.Helpers.Settings.GetValuewithKey("KeyboardHeight"));
                }
                else
                {
                    return "0";
                }
            }
            set { VELVONIA.Helpers.Settings.SetValuewithKey("KeyboardHeight", JsonConvert.SerializeObject(value)); }
        }


    

    }
   
}
