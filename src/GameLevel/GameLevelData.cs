using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Localization;

namespace GameLevel
{
  /////////////////////////////////////////////////////////////////////
  // LevelEntityData
  // A content type for LevelEntity data
  /////////////////////////////////////////////////////////////////////
  public class LevelEntityData
  {
    private string m_strType = string.Empty;
    private string m_strName = string.Empty;
    private string m_strFilename = string.Empty;
    /// <summary>
    /// The model is never written to or read from the file; it stays null until something outside
    /// this class loads the file named by Filename.
    /// </summary>
    private Model m_model = null;
    private Vector3 m_vPosition = Vector3.Zero;
    /// <summary>
    /// Identity means no rotation, so an entity missing this optional field keeps its default
    /// facing.
    /// </summary>
    private Quaternion m_quatOrientation = Quaternion.Identity;
    private string m_strCollisionGroup = string.Empty;
    private string m_strAnimationStates = string.Empty;
    private string m_strTextureStates = string.Empty;
    private string m_strCurTextureState = string.Empty;
    private string m_strInteractions = string.Empty;
    /// <summary>
    /// Entities are visible unless the content says otherwise.
    /// </summary>
    private bool m_bVisible = true;
    private string m_strInitScript = string.Empty;
    private string m_strController = string.Empty;
    /// <summary>
    /// Zero is the default when the optional field is absent.
    /// </summary>
    private float m_fInteractDist = 0;

    /// <summary>Type of this LevelEntity</summary>
    public string EntityType
    {
      get { return m_strType; }
      set { m_strType = value; }
    }

    /// <summary>Name of this LevelEntity, must be a unique key for an entity within a level</summary>
    public string Name
    {
      get { return m_strName; }
      set { m_strName = value; }
    }

    /// <summary>Filename of the model associated with this LevelEntity</summary>
    [ContentSerializer(Optional = true)]
    public string Filename
    {
      get { return m_strFilename; }
      set { m_strFilename = value; }
    }

    /// <summary>Model associated with this LevelEntity</summary>
    [ContentSerializerIgnore]
    public Model Model
    {
      get { return m_model; }
      set { m_model = value; }
    }

    /// <summary>Position of this LevelEntity in the level</summary>
    [ContentSerializer(Optional = true)]
    public Vector3 Position
    {
      get { return m_vPosition; }
      set { m_vPosition = value; }
    }

    /// <summary>Orientation of this LevelEntity in the level</summary>
    [ContentSerializer(Optional = true)]
    public Quaternion Orientation
    {
      get { return m_quatOrientation; }
      set { m_quatOrientation = value; }
    }

    [ContentSerializer(Optional = true)]
    public string AnimationStates
    {
      get { return m_strAnimationStates; }
      set { m_strAnimationStates = value; }
    }

    [ContentSerializer(Optional = true)]
    public string TextureStates
    {
      get { return m_strTextureStates; }
      set { m_strTextureStates = value; }
    }

    [ContentSerializer(Optional = true)]
    public string CurTextureState
    {
      get { return m_strCurTextureState; }
      set { m_strCurTextureState = value; }
    }

    [ContentSerializer(Optional = true)]
    public string CollisionGroup
    {
      get { return m_strCollisionGroup; }
      set { m_strCollisionGroup = value; }
    }

    [ContentSerializer(Optional = true)]
    public string Interactions
    {
      get { return m_strInteractions; }
      set { m_strInteractions = value; }
    }

    [ContentSerializer(Optional = true)]
    public bool Visible
    {
      get { return m_bVisible; }
      set { m_bVisible = value; }
    }

    [ContentSerializer(Optional = true)]
    public string InitScript
    {
      get { return m_strInitScript; }
      set { m_strInitScript = value; }
    }

    [ContentSerializer(Optional = true)]
    public string Controller
    {
      get { return m_strController; }
      set { m_strController = value; }
    }

    [ContentSerializer(Optional = true)]
    public float InteractDistance
    {
      get { return m_fInteractDist; }
      set { m_fInteractDist = value; }
    }
  } // End class LevelEntityData

  /////////////////////////////////////////////////////////////////////
  // LevelData
  // A content type with data for a game level
  /////////////////////////////////////////////////////////////////////
  public class LevelData
  {
    private string m_strSaveFileName = string.Empty;
    private string m_strEpisodeName = string.Empty;
    private string m_strLevelName = string.Empty;
    private string m_strEnvironmentType = string.Empty;
    private string m_strCommonFile = string.Empty;
    private string m_strMusicName = string.Empty;
    private bool m_bLoadPersonInfo = true;
    private bool m_bEnablePauseMenu = true;
   
    /// <summary>
    /// Left null until a reader or caller assigns it; code that reads Entities on a LevelData built
    /// in code must allow for null.
    /// </summary>
    private LevelEntityData[] m_entityData;

    /// <summary>Filename for saving game progress</summary>
    [LocalizableString, ContentSerializer(Optional = true)]
    public string SaveFileName
    {
      get { return m_strSaveFileName; }
      set { m_strSaveFileName = value; }      
    }
    /// <summary>Episode name</summary>
    [LocalizableString, ContentSerializer(Optional = true)]
    public string EpisodeName
    {
      get { return m_strEpisodeName; }
      set { m_strEpisodeName = value; }
    }

    /// <summary>Level name</summary>
    public string LevelName
    {
      get { return m_strLevelName; }
      set { m_strLevelName = value; }
    }

    /// <summary>Defines the environment being used in the level</summary>
    [ContentSerializer(Optional = true)]
    public string EnvironmentType
    {
      get { return m_strEnvironmentType; }
      set { m_strEnvironmentType = value; }
    }

    /// <summary>Common file used by the level</summary>
    [ContentSerializer(Optional = true)]
    public string CommonFile
    {
      get { return m_strCommonFile; }
      set { m_strCommonFile = value; }
    }

    /// <summary>Music associated with the level</summary>
    [ContentSerializer(Optional = true)]
    public string MusicName
    {
      get { return m_strMusicName; }
      set { m_strMusicName = value; }
    }

    /// <summary>Determines whether to load person info data</summary>
    public bool LoadPersonInfo
    {
      get { return m_bLoadPersonInfo; }
      set { m_bLoadPersonInfo = value; }
    }

    /// <summary>Determines whether the pause menu is enabled</summary>
    [ContentSerializer(Optional = true)]
    public bool EnablePauseMenu
    {
      get { return m_bEnablePauseMenu; }
      set { m_bEnablePauseMenu = value; }
    }

    /// <summary>Level entity data</summary>
    public LevelEntityData[] Entities
    {
      get { return m_entityData; }
      set { m_entityData = value; }
    }
  } // End class LevelData


  /////////////////////////////////////////////////////////////////////
  // LevelDataContentReader
  // A content type reader which can that can read a LevelData content type from compiled XNB files
  /////////////////////////////////////////////////////////////////////
  public class LevelDataContentReader : ContentTypeReader<LevelData>
  {
    /// <summary>
    /// Reads in a LevelData object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override LevelData Read(ContentReader input, LevelData existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        existingInstance = new LevelData();
      }

      // Read in the object fields
      existingInstance.SaveFileName = input.ReadString();
      existingInstance.EpisodeName = input.ReadString();
      existingInstance.LevelName = input.ReadString();
      existingInstance.EnvironmentType = input.ReadString();
      existingInstance.CommonFile = input.ReadString();
      existingInstance.MusicName = input.ReadString();
      // LoadPersonInfo and EnablePauseMenu are read as one-byte booleans right after the six
      // strings.
      existingInstance.LoadPersonInfo = input.ReadBoolean();
      existingInstance.EnablePauseMenu = input.ReadBoolean();

      // The entity count comes first, then that many entities laid out field by field with no
      // per-entity header. A count of zero gives an empty array, not null.
      int numEntities = input.ReadInt32();
      existingInstance.Entities = new LevelEntityData[numEntities];
      for (int loop = 0; loop < numEntities; loop++)
      {
        // A fresh entity is made every pass even when existingInstance was reused, so entities
        // from an earlier read are replaced, never merged.
        LevelEntityData entity = new LevelEntityData();
        // These reads must follow the exact field order the writer used for each entity; Position
        // is three floats and Orientation four, so a misplaced read shifts every field after it.
        entity.EntityType = input.ReadString();
        entity.Name = input.ReadString();
        entity.Filename = input.ReadString();
        entity.Position = input.ReadVector3();
        entity.Orientation = input.ReadQuaternion();
        entity.AnimationStates = input.ReadString();
        entity.TextureStates = input.ReadString();
        entity.CurTextureState = input.ReadString();
        entity.CollisionGroup = input.ReadString();
        entity.Interactions = input.ReadString();
        entity.Visible = input.ReadBoolean();
        entity.InitScript = input.ReadString();
        entity.Controller = input.ReadString();
        // The distance is read as a 32-bit float, matching the float field.
        entity.InteractDistance = input.ReadSingle();

        existingInstance.Entities[loop] = entity;
      }
      return existingInstance;
    }
  } // End class LevelDataContentReader
} // End namespace GameLevel
