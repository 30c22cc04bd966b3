using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalriNor
{
    /// <summary>
    /// The messages of names.json, one list per language.
    /// </summary>
    [Serializable]
    public class TextData
    {
        public List<Message> English;
        public List<Message> Russian;

        public static TextData ParseTextFile(string text) {
            return JsonUtility.FromJson<TextData>(text);
        }
    }

    [Serializable]
    public class Message
    {
        public string msg;
    }
}
