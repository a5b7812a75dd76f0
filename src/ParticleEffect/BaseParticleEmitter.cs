using System;
using Microsoft.Xna.Framework;

namespace ParticleEffect
{
    /// <summary>
    /// Base Particle Emitter - Simply emit particles based on its policy.
    /// </summary>
    public abstract class BaseParticleEmitter
    {
        /// <summary>
        /// One Random shared by all emitters so emitters created together do not share a seed; it
        /// is not thread-safe if emitters run on several threads.
        /// </summary>
        protected static Random m_random = new Random();
        /// <summary>
        /// Null until Initialize runs, so MinEmitDelay and MaxEmitDelay throw
        /// NullReferenceException before then.
        /// </summary>
        protected ParticleEmitterData m_emitterData;

        /// <summary>
        /// Attempts to emit a particle.
        /// </summary>
        public abstract void Emit();

        /// <summary>
        /// Notify listeners to create a particle at a certain position.
        /// </summary>
        /// <param name="vPos"></param>
        /// <param name="vVelocity"></param>
        public delegate void OnEmitParticleDelegate(Vector3 vPos, Vector3 vVelocity);

        /// <summary>
        /// Callback signaling that the particle was emitted.
        /// </summary>
        public event OnEmitParticleDelegate OnEmitParticle;

        /// <summary>
        /// Initialize the emitter.
        /// </summary>
        /// <param name="emitdata">information of this emitter</param>
        public virtual void Initialize(ParticleEmitterData emitdata)
        {
            m_emitterData = emitdata;
        }

        /// <summary>
        /// Minimum emit delay.
        /// </summary>
        public float MinEmitDelay
        {
            get { return this.m_emitterData.MinEmitDelay; }
        }

        /// <summary>
        /// Maximum time between emit.
        /// </summary>
        public float MaxEmitDelay
        {
            get { return this.m_emitterData.MaxEmitDelay; }
        }

        /// <summary>
        /// Emit a particle for the effect.
        /// </summary>
        /// <param name="vPos"></param>
        /// <param name="vVelocity"></param>
        protected void EmitParticle(Vector3 vPos, Vector3 vVelocity)
        {
            // Does nothing when no listener is attached, so emitting with no subscribers is
            // allowed.
            if (OnEmitParticle != null)
            {
                OnEmitParticle(vPos, vVelocity);
            }
        }
    }
}
