/*
 * Advances point particles by one fixed 1/60 s step per TimeStep call and draws the survivors as
 * yellow GL points; callers fill m_particles directly, and RenderSelf needs a current GL context.
 */
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace MdlViewer
{
    /// <summary>
    /// Point particles moved under gravity at a fixed step per idle tick; each one dies when its
    /// life runs out.
    /// </summary>
    public class ParticlePhysics
    {
        public class Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float life;
        }

        public const float kTimeStep = 1.0f / 60.0f;

        public Vector3 m_gravity = new Vector3(0.0f, -9.81f, 0.0f);

        public List<Particle> m_particles = new List<Particle>();

        public void TimeStep()
        {
            // Walks backwards so that RemoveAt on a dead particle does not shift the ones still to
            // visit.
            for (int i = m_particles.Count - 1; i >= 0; --i)
            {
                Particle p = m_particles[i];
                // Velocity is updated before position; from rest, one step moves a particle down
                // by about 0.0027 units (9.81 / 60 / 60).
                p.velocity += m_gravity * kTimeStep;
                p.position += p.velocity * kTimeStep;
                p.life -= kTimeStep;
                if (p.life <= 0.0f)
                {
                    m_particles.RemoveAt(i);
                }
            }
        }

        public void RenderSelf()
        {
            if (m_particles.Count == 0)
                return;

            GL.Color4(1.0f, 1.0f, 0.0f, 1.0f);
            GL.Begin(BeginMode.Points);
            foreach (Particle p in m_particles)
            {
                GL.Vertex3(p.position);
            }
            GL.End();
        }
    }
}
