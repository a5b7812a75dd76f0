/*
 * Holds a person's dialog text colour, stored under the element name DialogColor, and a skill
 * array that the content serializer skips.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

/////////////////////////////////////////////////////////////////////
// PersonInfoData type
/////////////////////////////////////////////////////////////////////

namespace PersonInfo
{
  public class PersonInfoData
  {
    [ContentSerializer(ElementName = "DialogColor")]
    public Color m_colorDialogText;
    [ContentSerializerIgnore]
    public float[] m_skillsArray;
  } // End class PersonInfoData
} // End namespace PersonInfo
