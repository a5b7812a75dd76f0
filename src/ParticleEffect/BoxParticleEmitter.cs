using System;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace ParticleEffect
{
    /// <summary>
    /// Simple 3-dimensional box with specific dimensions - starts at (0,0,0)
    /// </summary>
    public class BoxParticleEmitter : BaseParticleEmitter
    {
        /// <summary>
        /// Length, width and height of the box in which particles can be spawned
        /// </summary>
        Vector3 m_vDimensions;

        /// <summary>
        /// Set up the emitter's parameters using ParticleEmitterData.
        /// </summary>
        /// <param name="emitdata"></param>
        public override void Initialize(ParticleEmitterData emitdata)
        {
            base.Initialize(emitdata);

            if (emitdata.Params == null || emitdata.Params.Length != 3)
            {
                throw new Exception(this.GetType() + " requires one arguments specifying the[Length][Width][Height]!\n");
            }

            m_vDimensions.X = float.Parse(emitdata.Params[0], CultureInfo.InvariantCulture);
            m_vDimensions.Y = float.Parse(emitdata.Params[1], CultureInfo.InvariantCulture);
            m_vDimensions.Z = float.Parse(emitdata.Params[2], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns this emitter as a string
        /// </summary>
        /// <returns>Returns this emitter as a string</returns>
        public override string ToString()
        {
            return "Box(" + m_vDimensions.X + "," + m_vDimensions.Y + "," + m_vDimensions.Z + ")";
        }

        /// <summary>
        /// Sets up the emitted particle's initial parameters depending on the type of BaseParticleEmitter used. This is the only function that need be overridden when user-deriving a new BaseParticleEmitter class.
        /// </summary>
        public override void Emit()
        {
            Vector3 vPosition = Vector3.Zero;
            Vector3 vDirection = Vector3.Zero;

			// randomize the X and Z parameters so they can spread evenly on either side of the defined point
            vPosition.X = ((float)(m_random.NextDouble() - 0.5f)) * m_vDimensions.X;
            vPosition.Y = ((float)m_random.NextDouble()) * m_vDimensions.Y;
            vPosition.Z = ((float)(m_random.NextDouble() - 0.5f)) * m_vDimensions.Z;

            float fVelocity = MathHelper.Lerp(m_emitterData.MinVelocity, m_emitterData.MaxVelocity, (float)m_random.NextDouble());
            // Particles always move straight up along +Y; only the speed is random.
            vDirection.Y = fVelocity;

            EmitParticle(vPosition, vDirection);
        }
    }
}
