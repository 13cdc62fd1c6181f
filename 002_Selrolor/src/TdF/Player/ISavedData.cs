using System;

namespace TdF.Player
{
    public interface ISavedData
    {
        /// <summary>
        /// Tag and Timestamp are plain strings; this interface imposes no format on them.
        /// </summary>
        string Tag { get; set; }
        string Timestamp { get; set; }

        void LoadFromJSON(string json);
        /// <summary>
        /// Each load has an AdditionalData twin matching SaveToJSONAdditionalData and
        /// SaveToJSONObjectAdditionalData, kept apart from the main JSON.
        /// </summary>
        void LoadFromJSONAdditionalData(string json);
        void LoadFromJSONObject(object json);
        void LoadFromJSONObjectAdditionalData(object json);
        /// <summary>
        /// Returns serialized object in JSON format.
        /// </summary>
        /// <returns>The JSON.</returns>
        string SaveToJSON();

        /// <summary>
        /// Returns serialized object in JSON format.
        /// </summary>
        /// <returns>The JSON.</returns>
        string SaveToJSONAdditionalData();

        /// <summary>
        /// Returns serialized object in Dictionary<string, object> format.
        /// </summary>
        /// <returns>The Object.</returns>
        System.Collections.Generic.Dictionary<string, object> SaveToJSONObject();
        System.Collections.Generic.Dictionary<string, object> SaveToJSONObjectAdditionalData();
    }
}
