using System;
using Microsoft.Xna.Framework.Content;

namespace RunScript
{
  /////////////////////////////////////////////////////////////////////
  // RunScriptData
  // The content type for run script data
  /////////////////////////////////////////////////////////////////////
  public class RunScriptData
  {
    // Script types
    public enum ScriptType : int
    {
      /// <summary>
      /// Values are stored in content files as ints, so the order of these names is part of the
      /// file format; add new entries only just before NUM_SCRIPTS.
      /// </summary>
      Advice = 0,
      AnimGiveItem,
      AnimState,
      BlendDestToAnimState,
      BlendDestToAnimStop,
      BlendSourceToAnimState,
      BlendSourceToAnimStop,
      BlendToAnimState,
      CacheAnimState,
      CameraIntersectHide,
      Camera,
      ClearMemory,
      DecrementMemory,
      DialogInputEnable,
      Dialog,
      DialogTalkAnimEnable,
      DialogTriggerResponse,
      DisableBlink,
      DisableDestAllControllers,
      DisableDestController,
      DisableSourceAllControllers,
      DisableSourceController,
      Email,
      ExitGame,
      FadeDestObject,
      Fade,
      GameOver,
      GameTimeEnable,
      HideAttachment,
      HideUI,
      IncrementMemory,
      InteractInputEnable,
      InteractMenu,
      InteractOutline,
      Interact,
      Interruptable,
      LoadLevel,
      ModifyDestSkill,
      ModifySourceSkill,
      MoveToEntity,
      MoveToSlot,
      OrientToCamera,
      OrientToEntity,
      PauseGame,
      PlayLevelMusic,
      PlaySound,
      RefreshInteractList,
      RemoveExcludeInteract,
      RemoveMemory,
      SaveLevelEnd,
      Segue,
      SetAnimStateMove,
      SetCameraTrackingEntity,
      SetCameraTrackingSpeed,
      SetCursorEntity,
      SetDestAnimStateMemory,
      SetDestAnimState,
      SetDestTextureStateMemory,
      SetDestTextureState,
      SetExcludeInteract,
      SetLightSet,
      SetMemory ,
      SetMoveSpeed,
      SetRelatedEntity,
      SetSourceAnimState,
      SetSourceTextureState,
      SetVisibleMemory,
      SetVisible,
      SetWalkRunThreshold,
      ShowAttachment,
      ShowInventory,
      ShowToolTip,
      ShowUI,
      Stand,
      StartParticleEffect,
      StartProgress,
      StopLevelMusic,
      StopParticleEffect,
      StopProgress,
      StopSound,
      StreamPakFile,
      Talk,
      TriggerConversation,
      Tutorial,
      UnlockGame,
      Visible,
      WaitForSound,
      ZoomIn,
      ModifySourceSkillRate,
      ModifySourceSkillTime,
      Sequential,
      Sit,
      StopController,
      Wait,
      WalkAway,
      WalkNearEntity,
      WalkPastSlot,
      WalkToDest,
      WalkToEntity,
      WalkToPerson,
      WalkToSlotLock,
      WalkToSlot,
      NUM_SCRIPTS
    };

    // Run script member variables
    private int m_iType = 0;
    private string m_strFromEntity = string.Empty;
    private string m_strToEntity = string.Empty;
    /// <summary>
    /// Starts as an empty array so ToString works on a default-constructed object.
    /// </summary>
    private string[] m_strArguments = new string[0];

    [ContentSerializerIgnore]
    public int Type
    {
      get { return m_iType; }
      set { m_iType = value; }
    }

    [ContentSerializerIgnore]
    public string FromEntity
    {
      get { return m_strFromEntity; }
      set { m_strFromEntity = value; }
    }

    [ContentSerializerIgnore]
    public string ToEntity
    {
      get { return m_strToEntity; }
      set { m_strToEntity = value; }
    }

    [ContentSerializerIgnore]
    public string[] Arguments
    {
      get { return m_strArguments; }
      set { m_strArguments = value; }
    }

    public RunScriptData() { }

    /// <summary>
    /// The arguments array is stored as given, not copied, and a null entity string makes ToString
    /// throw.
    /// </summary>
    public RunScriptData(int iType, string strFromEntity,
          string strToEntity, string[] strArgs)
    {
      m_iType = iType;
      m_strFromEntity = strFromEntity;
      m_strToEntity = strToEntity;
      m_strArguments = strArgs;
    }

    /// <summary>
    /// Initializes a run script data object from a text string
    /// </summary>
    /// <param name="strValue">The text string containing the run script data</param>
    public void Initialize(string strValue)
    {
      // Parse the text string of the script
      string strCommand = string.Empty;
      // Same grammar as test scripts but with no negation prefix: "Box.PlaySound(a)" sets the
      // to-entity to "Box".
      ParseTextParameters(strValue, out strCommand, out m_strArguments);

      // Parse any entity overrides
      ParseEntityOverrides(ref strCommand);

      // Get the type value for the script
      m_iType = (int)Enum.Parse(typeof(ScriptType), strCommand);
    }

    /// <summary>
    /// Initializes a run script data object from an array of arguments
    /// </summary>
    /// <param name="strArguments">An array of strings containing arguments for the script</param>
    public void Initialize(string strCommand, string[] strArguments)
    {
      // Load the arguments
      m_strArguments = strArguments;

      // Parse any entity overrides
      ParseEntityOverrides(ref strCommand);

      // Get the type value for the script
      m_iType = (int)Enum.Parse(typeof(ScriptType), strCommand);
    }

    /// <summary>
    /// Converts data information to a text string
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Load the arguments into a text format
      string strArg = string.Empty;
      foreach (string arg in m_strArguments)
      {
        strArg += arg + ", ";
      }
      strArg = strArg.TrimEnd(", ".ToCharArray());

      // Create the entire command
      string strCommand = string.Empty;
      if (m_strFromEntity.Length > 0)
      {
        strCommand += m_strFromEntity + ".";
      }
      if (m_strToEntity.Length > 0)
      {
        strCommand += m_strToEntity + ".";
      }
      strCommand += (ScriptType)m_iType + "(" + strArg + ")";

      return strCommand;
    }

    /// <summary>
    /// Parses a text string and returns the parameters in string format
    /// </summary>
    /// <param name="strText">Text string to parse</param>
    /// <param name="strCommand">string to load with the command received</param>
    /// <param name="strArguments">string array to load with the arguments</param>
    public static void ParseTextParameters(string strText, out string strCommand, out string[] strArguments)
    {
      // Split the string spaces
      string[] strSubStrings = strText.Split("(),".ToCharArray());
      int iNumEntries = 0;

      // Count the number of entries
      for (int loop = 0; loop < strSubStrings.Length; loop++)
      {
        strSubStrings[loop] = strSubStrings[loop].Trim();
        if (strSubStrings[loop].Length > 0)
        {
          iNumEntries++;
        }
      }

      // First string is the command
      strCommand = strSubStrings[0];

      // Second entry is the arguments
      strArguments = new string[iNumEntries - 1];
      int iCount = 0;
      for (int loop = 1; loop < strSubStrings.Length; loop++)
      {
        if (strSubStrings[loop].Length > 0)
        {
          strArguments[iCount++] = strSubStrings[loop];
        }
      }
    }

    /// <summary>
    /// Parses a string for entity overrides (i.e. "Player.Box.IsDestNamePerson" )
    /// Adjusts the command string accordingly
    /// </summary>
    /// <param name="strScript">String with script and possible entity overrides</param>
    private void ParseEntityOverrides(ref string strScript)
    {
      // Check for from and/or to code
      string[] strEntityStrings = strScript.Split(".".ToCharArray());
      // To Entity only
      if (strEntityStrings.Length == 2)
      {
        m_strToEntity = strEntityStrings[0];
        strScript = strEntityStrings[1];
      }
      // From and To Entity
      else if (strEntityStrings.Length == 3)
      {
        m_strFromEntity = strEntityStrings[0];
        m_strToEntity = strEntityStrings[1];
        strScript = strEntityStrings[2];
      }
    }

    /// <summary>
    /// Helper function to convert a RunScriptData array into an array of text strings
    /// </summary>
    /// <param name="runScriptArray"></param>
    /// <returns></returns>
    internal static string[] ConvertToStringArray(RunScriptData[] runScriptArray)
    {
      if (runScriptArray == null)
      {
        return null;
      }
      string[] strArray = new string[runScriptArray.Length];
      int iCount = 0;
      foreach (RunScriptData data in runScriptArray)
      {
        strArray[iCount] = data.ToString();
        iCount++;
      }
      return strArray;
    }

    /// <summary>
    /// Helper function to convert an array of strings into a RunScriptData array
    /// </summary>
    internal static RunScriptData[] ConvertToRunScriptArray(string[] strArray)
    {
      // An empty array yields null, and a null array throws.
      if (strArray.Length == 0)
      {
        return null;
      }

      RunScriptData[] runScriptArray = new RunScriptData[strArray.Length];
      int iCount = 0;
      foreach (string strScript in strArray)
      {
        runScriptArray[iCount] = new RunScriptData();
        runScriptArray[iCount].Initialize(strScript);
        iCount++;
      }
      return runScriptArray;
    }
  } // End class RunScriptData

  /////////////////////////////////////////////////////////////////////
  // RunScriptDataContentReader
  // A content type reader which can that can read a RunScriptData content type from compiled XNB files
  /////////////////////////////////////////////////////////////////////
  public class RunScriptDataContentReader : ContentTypeReader<RunScriptData>
  {
    /// <summary>
    /// Reads in a RunScriptData object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override RunScriptData Read(ContentReader input, RunScriptData existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        existingInstance = new RunScriptData();
      }

      // Read in the object fields
      existingInstance.Type = input.ReadInt32();
      existingInstance.FromEntity = input.ReadString();
      existingInstance.ToEntity = input.ReadString();
      existingInstance.Arguments = input.ReadObject<string[]>();

      return existingInstance;
    }
  } // End class RunScriptDataContentReader

} // End namespace RunScript
