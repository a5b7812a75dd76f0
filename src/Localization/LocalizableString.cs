/*
 * Declares the LocalizableString attribute, which marks string properties (such as the level and
 * goal item text in this program) and can carry a converter type, a character set type and an
 * exclusion pattern. Two small result classes go with it: one pairs converted text with a flag
 * saying whether that text joins a character set, and the other holds plain and italic character
 * strings.
 */
using System;
using System.Text.RegularExpressions;

namespace Localization
{
  /////////////////////////////////////////////////////////////////////
  // LocalizableString attribute
  /////////////////////////////////////////////////////////////////////
  [AttributeUsage(AttributeTargets.Property)]
  public class LocalizableString : Attribute
  {
    Type m_typeConverter = null;
    Type m_typeCharSet = null;
    Regex m_regexExclude = null;

    public Type Converter
    {
      get { return m_typeConverter; }
      set { m_typeConverter = value; }
    }

    public Type CharSet
    {
      get { return m_typeCharSet; }
      set { m_typeCharSet = value; }
    }

    /// <summary>
    /// The setter compiles the pattern at once, so a malformed pattern throws on assignment. The
    /// getter needs a pattern set first, because the field starts null.
    /// </summary>
    public string ExcludeRegexString
    {
      get { return m_regexExclude.ToString(); }
      set { m_regexExclude = new Regex(value); }
    }

    public Regex ExcludeRegex
    {
      get { return m_regexExclude; }
    }
  }

  /////////////////////////////////////////////////////////////////////
  // LocalizableCharSetReturn
  /////////////////////////////////////////////////////////////////////
  public class LocalizableCharSetReturn
  {
    string m_strChars = string.Empty;
    string m_strCharsItalic = string.Empty;

    public LocalizableCharSetReturn(string strChars, string strCharsItalic)
    {
      m_strChars = strChars;
      m_strCharsItalic = strCharsItalic;
    }

    public string Chars
    {
      get { return m_strChars; }
      set { m_strChars = value; }
    }

    public string CharsItalic
    {
      get { return m_strCharsItalic; }
      set { m_strCharsItalic = value; }
    }
  }

  /////////////////////////////////////////////////////////////////////
  // LocalizableConverterReturn
  /////////////////////////////////////////////////////////////////////
  public class LocalizableConverterReturn
  {
    string m_strText = string.Empty;
    /// <summary>
    /// Defaults to true, but the constructor always overwrites it.
    /// </summary>
    bool m_bAddToCharSet = true;

    public LocalizableConverterReturn(string strText, bool bAddToCharSet)
    {
      m_strText = strText;
      m_bAddToCharSet = bAddToCharSet;
    }

    public string Text
    {
      get { return m_strText; }
      set { m_strText = value; }
    }

    public bool AddToCharSet
    {
      get { return m_bAddToCharSet; }
      set { m_bAddToCharSet = value; }
    }
  }
}
