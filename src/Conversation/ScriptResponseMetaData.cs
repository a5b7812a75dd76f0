/*
 * Holds data tied to character positions in a conversation response: a script to run, or a format
 * entry with a type, color and string parameter. Character offsets are excluded from content
 * serialization. The converters pack each list's offsets as one byte per item, encode them as
 * Base64 and record the localize id on the response. The content readers rebuild only the
 * remaining fields, in a fixed order.
 */
using System;
using RunScript;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Localization;

namespace Conversation
{
    public class ScriptResponseMetaData
    {
        // Construtor
        public ScriptResponseMetaData(int iCharacter, RunScriptData script)
        {
            m_iCharacter = iCharacter;
            m_script = script;
        }

        /// <summary>
        /// Used by the content reader, which fills in Script only.
        /// </summary>
        internal ScriptResponseMetaData()
        {
        }

        int m_iCharacter;
        /// <summary>
        /// Excluded from content serialization, so a loaded instance keeps whatever Character it
        /// had (0 for a new one).
        /// </summary>
        [ContentSerializerIgnore]
        public int Character
        {
            set
            {
                m_iCharacter = value;
            }
            get
            {
                return m_iCharacter;
            }
        }
        
        RunScriptData m_script;
        public RunScriptData Script
        {
            get
            {
                return m_script;
            }
            set
            {
                m_script = value;
            }
        }

        /// <summary>
        /// Sorts by ascending character offset; 3 against 7 gives -4. It fits Comparison&lt;T&gt;
        /// for list sorting.
        /// </summary>
        public static int Compare(ScriptResponseMetaData data1, ScriptResponseMetaData data2)
        {
            return data1.Character - data2.Character;
        }

        /// <summary>
        /// Replaces any existing script with a new one built from the text.
        /// </summary>
        internal void Initialize(string strValue)
        {
            m_script = new RunScriptData();
            m_script.Initialize(strValue);
        }
    }

    internal class ScriptMetaDataLocalizableConverter
    {
        public static LocalizableConverterReturn ConvertToLocalizedString(string strLocalizeId, ResponseData response, ScriptResponseMetaData[] metadatas)
        {
            // Create a byte array for character offsets
            byte[] charOffsets = new byte[metadatas.Length];
            int i = 0;

            // Copy character offsets for each script metadata
            foreach (ScriptResponseMetaData scriptMetaData in metadatas)
            {
                // Check bounds on character offset
                if (scriptMetaData.Character < Byte.MinValue || scriptMetaData.Character > Byte.MaxValue)
                {
                    throw new Exception("Character position is out of range!");
                }

                charOffsets[i] = Convert.ToByte(scriptMetaData.Character);
                ++i;
            }

            // The response keeps the localize id under this property, and the Base64 offsets go
            // back in the return value.
            response.ScriptMetaDataCharOffsets = strLocalizeId;
            return new LocalizableConverterReturn(Convert.ToBase64String(charOffsets), false);
        }
    }

    public class ScriptResponseMetaDataContentReader : ContentTypeReader<ScriptResponseMetaData>
    {
        protected override ScriptResponseMetaData Read(ContentReader input, ScriptResponseMetaData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new ScriptResponseMetaData();
            }

            // Only Script is read; Character comes from the offsets handled by the converter.
            existingInstance.Script = input.ReadObject<RunScriptData>();

            return existingInstance;
        }
    }

    public class FormatResponseMetaData
    {
        /// <summary>
        /// Defaults to white and an empty parameter; the other overloads set just one of the two.
        /// </summary>
        public FormatResponseMetaData(int iType, int iCharacter)
        {
            m_iType = iType;
            m_iCharacter = iCharacter;
            m_color = Color.White;
            m_strParam = string.Empty;
        }

        public FormatResponseMetaData(int iType, int iCharacter, Color color)
        {
            m_iType = iType;
            m_iCharacter = iCharacter;
            m_color = color;
            m_strParam = string.Empty;
        }

        public FormatResponseMetaData(int iType, int iCharacter, string strParam)
        {
            m_iType = iType;
            m_iCharacter = iCharacter;
            m_color = Color.White;
            m_strParam = strParam;
        }

        internal FormatResponseMetaData()
        {
        }

        // Serializable data members
        int m_iCharacter;
        [ContentSerializerIgnore]
        public int Character
        {
            set
            {
                m_iCharacter = value;
            }
            get
            {
                return m_iCharacter;
            }
        }

        /// <summary>
        /// The integers stored in Type map to these values: TextDefault is 0 and the rest count up
        /// from it.
        /// </summary>
        public enum FormatType
        {
            TextDefault = 0,
            TextColor,
            TextItalic,
            TextEmDash,
            TextImage,
        }

        int m_iType;
        public int Type
        {
            get
            {
                return m_iType;
            }
            set
            {
                m_iType = value;
            }
        }

        Color m_color;
        public Color Color
        {
            set
            {
                m_color = value;
            }
            get
            {
                return m_color;
            }
        }

        string m_strParam = string.Empty;
        public string StringParam
        {
            get
            {
                return m_strParam;
            }
            set
            {
                m_strParam = value;
            }
        }

        public override string ToString()
        {
            // TextColor with RGB 255,0,0 prints "TextColor(255,0,0)" and TextImage with "x" prints
            // "TextImage(x)". An integer outside the enum prints as its number, e.g. "9()".
            FormatType type = (FormatType)m_iType;
            String strText = type.ToString() + "(";
            // The other types print empty parentheses.
            switch (type)
            {
                // Params: color
                case FormatType.TextColor:
                    strText += m_color.R + "," + m_color.G + "," + m_color.B;
                    break;

                // Params: string
                case FormatType.TextImage:
                    strText += m_strParam;
                    break;
            }

            strText += ")";

            return strText;
        }

        public static int Compare(FormatResponseMetaData data1, FormatResponseMetaData data2)
        {
            return data1.Character - data2.Character;
        }
    }

    internal class FormatMetaDataLocalizableConverter
    {
        /// <summary>
        /// Packs offsets the same way as the script converter, storing the id in
        /// FormatMetaDataCharOffsets.
        /// </summary>
        public static LocalizableConverterReturn ConvertToLocalizedString(string strLocalizeId, ResponseData response, FormatResponseMetaData[] metadatas)
        {
            // Create a byte array for character offsets
            byte[] charOffsets = new byte[metadatas.Length];
            int i = 0;

            // Copy character offsets for each format metadata
            foreach (FormatResponseMetaData formatMetaData in metadatas)
            {
                // Check bounds on character offset
                if (formatMetaData.Character < Byte.MinValue || formatMetaData.Character > Byte.MaxValue)
                {
                    throw new Exception("Character position is out of range!");
                }

                charOffsets[i] = Convert.ToByte(formatMetaData.Character);
                ++i;
            }

            response.FormatMetaDataCharOffsets = strLocalizeId;
            return new LocalizableConverterReturn(Convert.ToBase64String(charOffsets), false);
        }
    }

    public class FormatResponseMetaDataContentReader : ContentTypeReader<FormatResponseMetaData>
    {
        protected override FormatResponseMetaData Read(ContentReader input, FormatResponseMetaData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new FormatResponseMetaData();
            }

            // Reads Type, Color and StringParam in this order, which must match the written
            // content; Character is not read.
            existingInstance.Type = input.ReadInt32();
            existingInstance.Color = input.ReadColor();
            existingInstance.StringParam = input.ReadString();

            return existingInstance;
        }
    }
}
