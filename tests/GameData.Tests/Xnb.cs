using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace GameData.Tests
{
    /// <summary>
    /// Writes the bytes of one .xnb asset as ../shared/XNB.md lays them out, then loads it through
    /// MonoGame's ContentManager, so the library's readers are found by the names in the file.
    /// </summary>
    internal sealed class Xnb
    {
        public const string String = "Microsoft.Xna.Framework.Content.StringReader";
        public const string StringType = "System.String, mscorlib";

        private readonly List<string> m_readers = new List<string>();
        private readonly MemoryStream m_asset = new MemoryStream();
        private readonly BinaryWriter m_writer;

        /// <summary>Starts an asset read by the given reader.</summary>
        public Xnb(string reader)
        {
            m_writer = new BinaryWriter(m_asset);
            Ref(reader);
        }

        /// <summary>A reader of this library, by class name.</summary>
        public static string Own(string readerClass)
        {
            return readerClass + ", GameData";
        }

        /// <summary>A built-in reader of MonoGame, by class name.</summary>
        public static string Builtin(string readerClass)
        {
            return "Microsoft.Xna.Framework.Content." + readerClass;
        }

        /// <summary>The built-in array reader of the given element type.</summary>
        public static string ArrayOf(string elementType)
        {
            return Builtin("ArrayReader`1[[" + elementType + "]]");
        }

        /// <summary>Writes the 1-based index of a reader, adding it to the list.</summary>
        public Xnb Ref(string reader)
        {
            m_writer.Write7BitEncodedInt(Need(reader));
            return this;
        }

        /// <summary>Adds a reader that a generic reader needs for its elements.</summary>
        public int Need(string reader)
        {
            if (!m_readers.Contains(reader))
            {
                m_readers.Add(reader);
            }
            return m_readers.IndexOf(reader) + 1;
        }

        /// <summary>A null object: reader index 0.</summary>
        public Xnb Null()
        {
            m_writer.Write7BitEncodedInt(0);
            return this;
        }

        public Xnb S(params string[] values)
        {
            foreach (string value in values)
            {
                m_writer.Write(value);
            }
            return this;
        }

        public Xnb I(int value)
        {
            m_writer.Write(value);
            return this;
        }

        public Xnb U(uint value)
        {
            m_writer.Write(value);
            return this;
        }

        /// <summary>A TimeSpan written through ReadObject: the TimeSpanReader index, then its ticks.</summary>
        public Xnb Time(double seconds)
        {
            Ref(Builtin("TimeSpanReader"));
            m_writer.Write(System.TimeSpan.FromSeconds(seconds).Ticks);
            return this;
        }

        public Xnb B(params bool[] values)
        {
            foreach (bool value in values)
            {
                m_writer.Write(value);
            }
            return this;
        }

        public Xnb Byte(byte value)
        {
            m_writer.Write(value);
            return this;
        }

        public Xnb F(params float[] values)
        {
            foreach (float value in values)
            {
                m_writer.Write(value);
            }
            return this;
        }

        public Xnb Color(Color color)
        {
            return Byte(color.R).Byte(color.G).Byte(color.B).Byte(color.A);
        }

        /// <summary>A string array written through ReadObject: index, count, then each string as index + string.</summary>
        public Xnb Strings(params string[] values)
        {
            Ref(ArrayOf(StringType));
            Need(String);
            U((uint)values.Length);
            foreach (string value in values)
            {
                Ref(String).S(value);
            }
            return this;
        }

        /// <summary>The whole file: header, reader list, no shared resources, then the asset.</summary>
        public byte[] Bytes()
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body);
            writer.Write7BitEncodedInt(m_readers.Count);
            foreach (string reader in m_readers)
            {
                writer.Write(reader);
                writer.Write(0);
            }
            writer.Write7BitEncodedInt(0);
            writer.Write(m_asset.ToArray());

            MemoryStream file = new MemoryStream();
            BinaryWriter header = new BinaryWriter(file);
            header.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'w', (byte)5, (byte)0 });
            header.Write((int)(10 + body.Length));
            header.Write(body.ToArray());
            return file.ToArray();
        }

        /// <summary>Loads the asset with ContentManager.Load, as a game does.</summary>
        public T Load<T>()
        {
            return new MemoryContent(Bytes()).Load<T>("asset");
        }

        /// <summary>A ContentManager that serves one asset from memory.</summary>
        private sealed class MemoryContent : ContentManager
        {
            private readonly byte[] m_bytes;

            public MemoryContent(byte[] bytes) : base(new GameServiceContainer())
            {
                m_bytes = bytes;
            }

            protected override Stream OpenStream(string assetName)
            {
                return new MemoryStream(m_bytes);
            }
        }
    }
}
