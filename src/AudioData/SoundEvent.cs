using Microsoft.Xna.Framework.Content;

namespace AudioData
{
  /////////////////////////////////////////////////////////////////////
  // SoundEvent
  // A content type for data associated with audio events from the .movedev
  /////////////////////////////////////////////////////////////////////
  public class SoundEvent
  {
    /// <summary>
    /// Defaults to empty and zero so a SoundEvent built in code, not loaded, has usable values.
    /// </summary>
    private string m_strSound = string.Empty;
    private int m_iDelayMs = 0;

    // Name of wave associated with this section of the animation
    public string Sound
    {
      get { return m_strSound; }
      set { m_strSound = value; }
    }

    // Delay before playing the sound
    public int Delay
    {
      get { return m_iDelayMs; }
      set { m_iDelayMs = value; }
    }
  } // End class SoundEvent

  /////////////////////////////////////////////////////////////////////
  // SoundEventContentReader
  // Loads the SoundEvent type from the .movedev format
  /////////////////////////////////////////////////////////////////////
  public class SoundEventContentReader : ContentTypeReader<SoundEvent>
  {
    /// <summary>
    /// Reads in a SoundEvent object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override SoundEvent Read(ContentReader input, SoundEvent existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        existingInstance = new SoundEvent();
      }

      // Read in the object fields
      existingInstance.Sound = input.ReadString();
      // The delay is in milliseconds, as the field name carries; a value of 1500 means one and a
      // half seconds.
      existingInstance.Delay = input.ReadInt32();

      return existingInstance;
    }
  } // End class SoundEventContentReader
} // End namespace AudioData
