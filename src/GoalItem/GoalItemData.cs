using System;
using Microsoft.Xna.Framework.Content;
using Localization;

namespace GoalItem
{
  /////////////////////////////////////////////////////////////////////
  // GoalItemData
  // The content type for goal item data
  /////////////////////////////////////////////////////////////////////
  public class GoalItemData
  {
    // Data
    private string m_strMemory = string.Empty;
    /// <summary>
    /// Marked localizable below while Memory is not, so only the description text is treated as
    /// translatable.
    /// </summary>
    private string m_strDescription = string.Empty;

    // Property accessors
    public string Memory
    {
      get { return m_strMemory; }
      set { m_strMemory = value; }
    }

    [LocalizableString]
    public string Description
    {
      get { return m_strDescription; }
      set { m_strDescription = value; }
    }
  } // End class GoalItemData

  /////////////////////////////////////////////////////////////////////
  // GoalItemDataContentReader
  // Loads the GoalItemData type from the .movedev format
  /////////////////////////////////////////////////////////////////////
  public class GoalItemDataContentReader : ContentTypeReader<GoalItemData>
  {
    /// <summary>
    /// Reads in a GoalItemData object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override GoalItemData Read(ContentReader input, GoalItemData existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        // The instance is created only when none is passed in, so a reused object is overwritten
        // field by field.
        existingInstance = new GoalItemData();
      }

      // Read in the object fields
      existingInstance.Memory = input.ReadString();
      existingInstance.Description = input.ReadString();

      return existingInstance;
    }
  } // End class GoalItemDataContentReader
} // End namespace GoalItem
