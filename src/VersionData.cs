namespace Solvenex
{
    /// <summary>
    /// The build's data version, set on GameDataMgr in the inspector. When isNeedClearData is on and
    /// the "version" kept in PlayerPrefs differs, GameDataMgr refunds every record's talents as souls.
    /// </summary>
    [System.Serializable]
    public class VersionData
    {
        public string version;
        public bool isNeedClearData;
    }
}
