/*
 * Describes a UI canvas layout as classes for XmlSerializer. A canvas with a size holds scenes,
 * and each scene holds buttons, text and images, each with its own properties block. VectorString
 * lets a Vector3 appear in the XML as one comma-separated text value. Field initializers and
 * constructors supply the value for any property element missing from the file.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using Microsoft.Xna.Framework;
using System.Xml.Schema;
using System.Globalization;

namespace Xui
{
    public class VectorString : IXmlSerializable
    {
        public Vector3  Vector;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before calling
        /// ReadXml.
        /// </summary>
        public VectorString()
        {
        }

        public VectorString(Vector3 vect)
        {
            this.Vector = vect;
        }

        public XmlSchema GetSchema()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ReadXml(XmlReader reader)
        {
            // ReadInnerXml returns the element's content and moves past its end tag. Only the
            // first three comma-separated parts are used, and fewer than three throws. For
            // example, " 1.5, 2 ,-3 " is trimmed and parsed to (1.5, 2, -3) under the invariant
            // culture, so a dot is always the decimal mark.
            string [] arrayXYZ = reader.ReadInnerXml().Split(",".ToCharArray());

            Vector = new Vector3(float.Parse( arrayXYZ[0].Trim(), CultureInfo.InvariantCulture), 
                                 float.Parse( arrayXYZ[1].Trim(), CultureInfo.InvariantCulture), 
                                 float.Parse( arrayXYZ[2].Trim(), CultureInfo.InvariantCulture));
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes the components joined by commas with no spaces, so (1.5, 2, -3) becomes
            // "1.5,2,-3", which ReadXml parses back.
            writer.WriteString(Vector.X.ToString(CultureInfo.InvariantCulture) + "," + Vector.Y.ToString(CultureInfo.InvariantCulture) + "," + Vector.Z.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Maps this type to elements named XuiCanvas instead of the class name.
    /// </summary>
    [XmlType(TypeName = "XuiCanvas")]
    public class CXuiCanvas
    {
        public CProperties Properties;

        public class CProperties
        {
            public float Width;
            public float Height;
        }

        [XmlElement()]
        public CXuiScene[] XuiScene;

        public class CXuiScene
        {
            public CPropertiesXuiScene Properties;

            public class CPropertiesXuiScene
            {
                public float Width;
                public float Height;

                /// <summary>
                /// Strings default to empty, so a missing element reads as empty instead of null.
                /// </summary>
                public string Id = "";
                public string DefaultFocus = "";
                public VectorString Position = new VectorString();
                public string Show = "";
                public string Enabled = "";
            }

            /// <summary>
            /// The serializer picks the element type from the tag name, so buttons, text and images
            /// can appear mixed in any order and keep that order in the array.
            /// </summary>
            [XmlElement(ElementName = "XuiButton", Type=typeof(CXuiButton))]
            [XmlElement(ElementName = "XuiText", Type=typeof(CXuiText))]
            [XmlElement(ElementName = "XuiImage", Type=typeof(CXuiImage))]
            public object[] objArray;

            public class CXuiButton
            {
                public CPropertiesXuiButton Properties;

                public class CPropertiesXuiButton
                {
                    public CPropertiesXuiButton()
                    {
                        // Field initializers run before this body, so Scale already exists here; a
                        // file with no Scale element leaves it at one on every axis.
                        Scale.Vector = Vector3.One;
                    }

                    public float Width;
                    public float Height;

                    public string Id = "";
                    public VectorString Position = new VectorString();
                    public string NavLeft = "";
                    public string NavRight = "";
                    public string NavUp = "";
                    public string NavDown = "";
                    public string Text = "";
                    public VectorString Scale = new VectorString();
                    public string Enabled = "";
                    public string Show = "";
                }
            }

            public class CXuiText
            {
                public CPropertiesXuiText Properties;

                public class CPropertiesXuiText
                {
                    public CPropertiesXuiText()
                    {
                        Scale.Vector = Vector3.One;
                        PointSize = 0.0f;
                    }

                    public float Width;
                    public float Height;
                    public float PointSize;
                    public int TextStyle;

                    public string Id = "";
                    public VectorString Position = new VectorString();
                    public string Text = "";
                    public string TextColor = "";
                    public string DropShadowColor = "";
                    public VectorString Scale = new VectorString();
                    public string Show = "";
                }
            }

            public class CXuiImage
            {
                public CPropertiesXuiImage Properties;

                public class CPropertiesXuiImage
                {
                    public CPropertiesXuiImage()
                    {
                        // With these elements absent, an image is 60 wide, fully opaque and
                        // unscaled.
                        Width = 60;
                        Opacity = 1;
                        Scale.Vector = Vector3.One;
                    }

                    public float Width;
                    public float Height;
                    public float Opacity;
                    public int SizeMode;

                    public string Id="";
                    public VectorString Position = new VectorString();
                    public VectorString Scale = new VectorString();
                    public string ImagePath = "";
                    public string Show = "";
                }
            }
        }
    }
}
