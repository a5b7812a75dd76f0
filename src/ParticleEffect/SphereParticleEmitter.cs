using System;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace ParticleEffect
{
    /// <summary>
    /// SphereParticleEmitter class, emits particles from the surface of a sphere, moving outwards from its centre.
    /// </summary>
    public class SphereParticleEmitter : BaseParticleEmitter
    {
        /// <summary>
        /// Radius of the sphere in which particles can be spawned
        /// </summary>
        float m_fRadius;
        
        /// <summary>
        /// Set up the emitter's parameters using ParticleEmitterData.
        /// </summary>
        /// <param name="emitdata"></param>
        public override void Initialize(ParticleEmitterData emitdata)
        {
            base.Initialize(emitdata);

            // Should have one parameter for sphere radius
            if (emitdata.Params == null || emitdata.Params.Length != 1)
            {
                throw new Exception(this.GetType() + " requires one arguments specifying the[Radius]!\n");
            }
            // get the radius parameter
            m_fRadius = float.Parse(emitdata.Params[0], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets up the emitted particle's initial parameters depending on the type of BaseParticleEmitter used. This is the only function that need be overridden when user-deriving a new BaseParticleEmitter class.
        /// </summary>
        public override void Emit()
        {
            Vector3 vDirection = Vector3.Zero;

            // A zero vector cannot be normalized, so draws are repeated until one is non-zero.
            // Directions come from a cube, so they are not spread evenly over the sphere.
            do // until we get a vector with length (discard (0,0,0))
            {
                vDirection.X = (float)m_random.NextDouble() - 0.5f;
                vDirection.Y = (float)m_random.NextDouble() - 0.5f;
                vDirection.Z = (float)m_random.NextDouble() - 0.5f;
            } while (vDirection == Vector3.Zero);
            vDirection.Normalize();

            float fVelocity =
                MathHelper.Lerp(m_emitterData.MinVelocity, m_emitterData.MaxVelocity, (float)m_random.NextDouble());
            // Particles start on the surface at distance m_fRadius from the centre and move
            // outward along the same direction.
            EmitParticle(vDirection * m_fRadius, vDirection * fVelocity);
        }
    }
}
