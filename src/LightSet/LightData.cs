using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LightSet
{
	/// <summary>
	/// Store light data as an Ambient or Directional or Spotlight - a DirectionalLight can have position too.
	/// </summary>
	public class LightData
	{
		/// <summary>
		/// The 4 basic light types that can emanate from a gameworld
		/// </summary>
		public enum Type
		{
			TYPE_AMBIENT,		// no direction or position - universal lighting
			TYPE_DIRECTIONAL,	// has direction like the sun, infinitely far away, no location
			TYPE_SPOTLIGHT,		// has direction and location, can be shaped like a cone
			TYPE_POINTLIGHT,	// has no direction but has a location like a candle or a lamp
			/// <summary>
			/// A count, not a light type. Keep it last so it equals the number of real types.
			/// </summary>
			TYPE_NUMTYPES
		};

		/// <summary>
		/// Private member variables
		/// </summary>
		private Type m_eType;
		private Vector3 m_vColor = Vector3.Zero;
		private Vector3 m_vDirection = Vector3.Zero;
		private Vector3 m_vPosition = Vector3.Zero;


		public Type LightType
		{
			get { return m_eType; }
			set { m_eType = value; }
		}

		public Vector3 Color
		{
			get { return m_vColor; }
			set { m_vColor = value; }
		}

		[ContentSerializerAttribute( Optional = true )]
		public Vector3 Direction
		{
			get { return m_vDirection; }
			set { m_vDirection = value; }
		}
		[ContentSerializerAttribute( Optional = true )]
		public Vector3 Position 
		{ 
			get { return m_vPosition; } 
			set { m_vPosition = value; }
		}
	}

	/// <summary>
	/// This class will be instantiated by the XNA Framework Content Pipeline
	/// to read the specified data type from binary .xnb format.
	/// 
	/// Unlike the other Content Pipeline support classes, this should
	/// be a part of your main game project, and not the Content Pipeline
	/// Extension Library project.
	/// </summary>
	public class LightDataContentReader : Microsoft.Xna.Framework.Content.ContentTypeReader<LightData>
	{
		protected override LightData Read( Microsoft.Xna.Framework.Content.ContentReader input, LightData existingInstance )
		{
			if ( existingInstance == null )
			{
				existingInstance = new LightData();
			}

			// The integer is cast without a range check, so an unknown value becomes an undefined
			// Type.
			existingInstance.LightType = (LightData.Type)input.ReadInt32();
			existingInstance.Color = input.ReadVector3();
			// Direction and Position are optional in the source data but are always read here, so
			// the writer has to emit them for every light.
			existingInstance.Direction = input.ReadVector3();
			existingInstance.Position = input.ReadVector3();

			return existingInstance;
		}
	}
}
