using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ParticleEffect
{
    /// <summary>
    /// Describes particle emitter.
    /// Used to store all necessary data for a particle emitter in one place.
    /// </summary>
    public class ParticleEmitterData
    {
        /// <summary>
        /// EmitterName selects the emitter class, which is resolved by name with the suffix
        /// "ParticleEmitter".
        /// </summary>
        public string                           EmitterName;
        /// <summary>
        /// Params stays null unless the stream provides an array.
        /// </summary>
        public string[]                         Params              = null;
        public float                            MinEmitDelay;
        public float                            MaxEmitDelay;
        public float                            MinVelocity;
        public float                            MaxVelocity;
    }

    /// <summary>
    /// Class that is used to serialize a ParticleEmitter xml file to xnb.
    /// </summary>
    public class ParticleEmitterDataReader : ContentTypeReader<ParticleEmitterData>
    {
        /// <summary>
        /// Always returns a new object and ignores existingInstance.
        /// </summary>
        protected override ParticleEmitterData Read(ContentReader input, ParticleEmitterData existingInstance)
        {
            ParticleEmitterData resultEmitterData = new ParticleEmitterData();
            // Reads must follow the writer order exactly, since the stream holds no field names.
            resultEmitterData.EmitterName = input.ReadString();
            resultEmitterData.Params = input.ReadObject<string[]>();
            resultEmitterData.MinEmitDelay = input.ReadSingle();
            resultEmitterData.MaxEmitDelay = input.ReadSingle();
            resultEmitterData.MinVelocity = input.ReadSingle();
            resultEmitterData.MaxVelocity = input.ReadSingle();

            return resultEmitterData;
        }
    }
}
