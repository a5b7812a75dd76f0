/*
 * Describes particle systems and particle effects, and rebuilds both from compiled content. A
 * particle system pairs a name with the path of an effect asset. The effect reader loads a shader
 * effect, then a nested emitter description that it turns into a live emitter object by
 * reflection, then a technique, limits, velocity ranges and a blend-state name. Each Read must
 * consume values in exactly the order they were written, because the stream holds only values and
 * no field names.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ParticleEffect
{
    /// <summary>
    /// Describes particle system.
    /// Which contain a pointer to the ParticleSystem compiled xml description file and a name.
    /// </summary>
    public class ParticleSystemData
    {
        private string m_strName = string.Empty;
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        private string m_strParticleEffect = string.Empty;
        public string ParticleEffect
        {
            get { return m_strParticleEffect; }
            set { m_strParticleEffect = value; }
        }
    }

    /// <summary>
    /// Class that is used to serialize a ParticleSystem xml file to xnb.
    /// </summary>
    public class ParticleSystemDataReader : ContentTypeReader<ParticleSystemData>
    {
        /// <summary>
        /// Reuses an instance handed in by the content manager and fills it in place. A new object
        /// is created only when none is given.
        /// </summary>
        protected override ParticleSystemData Read(ContentReader input, ParticleSystemData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new ParticleSystemData();
            }

            // assign the objects variables from the serialized input
            existingInstance.Name = input.ReadString();
            // Name is read before ParticleEffect, so swapping these two calls would exchange the
            // two strings.
            existingInstance.ParticleEffect = input.ReadString();

            return existingInstance;
        }
    }

    /// <summary>
    /// Describes particle effect.
    /// Used to store all necessary data for a particle effect in one place.
    /// </summary>
    public class ParticleEffectData
    {
        /// <summary>
        /// The reader assigns every field below, so these defaults only matter for objects built
        /// directly in code.
        /// </summary>
        public Effect                   ParticleEffect                      = null;
        public BaseParticleEmitter      Emitter                             = null;
        public string                   TechniqueName                       = null;

        public int                      MaxParticles                        = 100;
        public TimeSpan                 Duration                            = TimeSpan.FromSeconds(1);
        public float                    EmitterVelocitySensitivity          = 1;
        public float                    MinHorizontalVelocity;
        public float                    MaxHorizontalVelocity;
        public float                    MinVerticalVelocity;
        public float                    MaxVerticalVelocity;
        public BlendState               BlendState                          = BlendState.NonPremultiplied;
    }

    /// <summary>
    /// Class that is used to serialize a ParticleEffect xml file to xnb.
    /// </summary>
    public class ParticleEffectDataReader : ContentTypeReader<ParticleEffectData>
    {
        /// <summary>
        /// Unlike the particle system reader, this always builds a new object and ignores
        /// existingInstance.
        /// </summary>
        protected override ParticleEffectData Read(ContentReader input, ParticleEffectData existingInstance)
        {
            ParticleEffectData resultParticleEffect = new ParticleEffectData();
            resultParticleEffect.ParticleEffect = input.ReadObject<Effect>();
            // The nested emitter data is converted into an emitter instance straight away, so a
            // missing or wrong emitter type throws from inside this Read.
            resultParticleEffect.Emitter = CreateParticleEmitter(input.ReadObject<ParticleEmitterData>());
            resultParticleEffect.TechniqueName = input.ReadString();
            resultParticleEffect.MaxParticles = input.ReadInt32();
            resultParticleEffect.Duration = input.ReadObject<TimeSpan>();
            resultParticleEffect.EmitterVelocitySensitivity = input.ReadSingle();
            resultParticleEffect.MinHorizontalVelocity = input.ReadSingle();
            resultParticleEffect.MaxHorizontalVelocity = input.ReadSingle();
            resultParticleEffect.MinVerticalVelocity = input.ReadSingle();
            resultParticleEffect.MaxVerticalVelocity = input.ReadSingle();
            // The blend state is stored as text and mapped when loading. An unrecognized name
            // aborts the whole read with an exception.
            resultParticleEffect.BlendState = ParseBlendState(input.ReadString());

            return resultParticleEffect;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. For example, "Additive" gives BlendState.Additive,
        /// while "additive" or null falls through to default and throws.
        /// </summary>
        private BlendState ParseBlendState(String strBlendState)
        {
            switch (strBlendState)
            {
                case "AlphaBlend":
                    return BlendState.AlphaBlend;

                case "Additive":
                    return BlendState.Additive;

                case "NonPremultiplied":
                    return BlendState.NonPremultiplied;

                default:
                    throw new ArgumentException("Unknown blend state " + strBlendState);
            }
        }

        /// <summary>
        /// Forms the type name from the BaseParticleEmitter namespace, then EmitterName, then the
        /// suffix "ParticleEmitter". If that namespace is ParticleEffect, EmitterName "Point"
        /// resolves to ParticleEffect.PointParticleEmitter.
        /// </summary>
        private BaseParticleEmitter CreateParticleEmitter(ParticleEmitterData particleData)
        {
            // Type.GetType with a name that has no assembly qualifier searches only the calling
            // assembly and mscorlib. The emitter class must therefore live in the assembly that
            // contains this reader.
            System.Type typeEmitter = System.Type.GetType(typeof(BaseParticleEmitter).Namespace + "." + particleData.EmitterName + "ParticleEmitter");
            if (typeEmitter == null)
                throw new System.Exception("Type " + typeof(BaseParticleEmitter).Namespace + "." + particleData.EmitterName + "ParticleEmitter not found for CreateInstance!");

            // CreateInstance needs a public parameterless constructor. The as-cast yields null
            // when the created object does not derive from BaseParticleEmitter, and the check
            // below turns that into an exception.
            BaseParticleEmitter emitter = System.Activator.CreateInstance(typeEmitter) as BaseParticleEmitter;
            if (emitter == null)
                throw new System.Exception("Class \"" + particleData.EmitterName + "\" is Type " + typeEmitter.ToString() + " instead of Type IParticleEmitter");

            // Hands the emitter its full description, including Params and the delay and velocity
            // ranges, before it is stored on the effect data.
            emitter.Initialize(particleData);

            return emitter;
        }
    }
}
