using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// Reads a text table shipped under Resources, such as "Stages_List".
    /// </summary>
    public static class TextReader
    {
        public static string readTxt(string name)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(name);
            return textAsset.text;
        }
    }
}
