/*
 * Rebuilds a CXuiCanvas from binary .xnb content as a canvas, its scenes and each scene's button,
 * text and image objects. The canvas width and height come first, then a scene count and each
 * scene in turn. Each scene holds its own fields, an object count, and then per object a type-name
 * string followed by that type's fields. Every value is read positionally, so the read order here
 * must match the order in which the content was written.
 */
using Microsoft.Xna.Framework.Content;

namespace Xui
{
    public class XuiCanvasContentReader : Microsoft.Xna.Framework.Content.ContentTypeReader<CXuiCanvas>
    {
        protected override CXuiCanvas Read( ContentReader input, CXuiCanvas existingInstance )
        {
            if ( existingInstance == null )
            {
                existingInstance = new CXuiCanvas();
            }

			existingInstance = new CXuiCanvas();
			existingInstance.Properties = new CXuiCanvas.CProperties();

			existingInstance.Properties.Width = input.ReadSingle();

			existingInstance.Properties.Height = input.ReadSingle();

			// The Int32 count sizes the scene array, so a count of zero gives an empty array and
			// no scene fields are read.
			existingInstance.XuiScene = new CXuiCanvas.CXuiScene[ input.ReadInt32() ];

			for ( int idx = 0; idx < existingInstance.XuiScene.Length; ++idx )
			{
				existingInstance.XuiScene[ idx ] = new CXuiCanvas.CXuiScene();
				existingInstance.XuiScene[ idx ].Properties = new CXuiCanvas.CXuiScene.CPropertiesXuiScene(); 

				existingInstance.XuiScene[ idx ].Properties.Id = input.ReadString();

				existingInstance.XuiScene[ idx ].Properties.Width = input.ReadSingle();

				existingInstance.XuiScene[ idx ].Properties.Height = input.ReadSingle();

				existingInstance.XuiScene[ idx ].Properties.DefaultFocus = input.ReadString();

				// Positions are stored as a Vector3 and wrapped in a VectorString, as Scale is
				// below.
				existingInstance.XuiScene[ idx ].Properties.Position = new VectorString( input.ReadVector3() );

				existingInstance.XuiScene[ idx ].Properties.Show = input.ReadString();

				existingInstance.XuiScene[ idx ].Properties.Enabled = input.ReadString();

				// The object count precedes the objects and fixes how many type-name tags are read
				// for this scene.
				existingInstance.XuiScene[ idx ].objArray = new object[ input.ReadInt32() ];

				for ( int idxObjArray = 0; idxObjArray < existingInstance.XuiScene[ idx ].objArray.Length; ++idxObjArray )
				{
					// The tag picks which fixed field sequence follows; any other name leaves this
					// slot null and reads no fields for it.
					string strObject = input.ReadString();
					if ( "CXuiButton" == strObject )
					{
						CXuiCanvas.CXuiScene.CXuiButton button = new CXuiCanvas.CXuiScene.CXuiButton();
						button.Properties = new CXuiCanvas.CXuiScene.CXuiButton.CPropertiesXuiButton(); 
							
						// A button reads twelve values in this order: Id, size, Position, the four
						// navigation targets, Text, Scale, Enabled and Show.
						button.Properties.Id = input.ReadString();

						button.Properties.Width = input.ReadSingle();

						button.Properties.Height = input.ReadSingle();

						button.Properties.Position = new VectorString( input.ReadVector3() );

						button.Properties.NavLeft = input.ReadString();

						button.Properties.NavRight = input.ReadString();

						button.Properties.NavUp = input.ReadString();

						button.Properties.NavDown = input.ReadString();

						button.Properties.Text = input.ReadString();

						button.Properties.Scale = new VectorString( input.ReadVector3() );

						button.Properties.Enabled = input.ReadString();

						button.Properties.Show = input.ReadString();

						existingInstance.XuiScene[ idx ].objArray[ idxObjArray ] = button;
					}
					else if ( "CXuiText" == strObject )
					{
						CXuiCanvas.CXuiScene.CXuiText text = new CXuiCanvas.CXuiScene.CXuiText();
						text.Properties = new CXuiCanvas.CXuiScene.CXuiText.CPropertiesXuiText(); 

						// A text object reads eleven values; unlike a button it has colour
						// strings, a point size and an Int32 style, and no navigation or Enabled
						// fields.
						text.Properties.Id = input.ReadString();

						text.Properties.Width = input.ReadSingle();

						text.Properties.Height = input.ReadSingle();

						text.Properties.Position = new VectorString( input.ReadVector3() );

						text.Properties.Text = input.ReadString();

						text.Properties.TextColor = input.ReadString();

						text.Properties.DropShadowColor = input.ReadString();

						text.Properties.PointSize = input.ReadSingle();

						text.Properties.TextStyle = input.ReadInt32();

						text.Properties.Scale = new VectorString( input.ReadVector3() );

						text.Properties.Show = input.ReadString();

						existingInstance.XuiScene[ idx ].objArray[ idxObjArray ] = text;
					}
					else if ( "CXuiImage" == strObject )
					{
						CXuiCanvas.CXuiScene.CXuiImage image = new CXuiCanvas.CXuiScene.CXuiImage();
						image.Properties = new CXuiCanvas.CXuiScene.CXuiImage.CPropertiesXuiImage(); 

						// An image reads nine values, ending with Opacity, an Int32 size mode, the
						// image path and Show.
						image.Properties.Id = input.ReadString();

						image.Properties.Width = input.ReadSingle();

						image.Properties.Height = input.ReadSingle();

						image.Properties.Position = new VectorString( input.ReadVector3() );

						image.Properties.Scale = new VectorString( input.ReadVector3() );

						image.Properties.Opacity = input.ReadSingle();

						image.Properties.SizeMode = input.ReadInt32();

						image.Properties.ImagePath = input.ReadString();

						image.Properties.Show = input.ReadString();

						existingInstance.XuiScene[ idx ].objArray[ idxObjArray ] = image;
					}
				}
			}

            return existingInstance;
        }
    }
}
