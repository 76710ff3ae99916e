using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CalneVia.WPF.Industry
{
    /// <summary>
    /// The flame layer of <see cref="HeaterStrip"/>: particles rise from a line along the strip
    /// (<see cref="OffsetY"/> down, <see cref="OffsetX"/> to either side of the middle), drift, fade
    /// out and are fired again.
    /// </summary>
    public class ParticleControl : Canvas
    {
        private const int ParticleCount = 40;
        private const int ParticleLife = 20;

        private readonly Random _random = new Random();
        private readonly List<Particle> _particles = new List<Particle>();

        /// <summary>
        /// How far to either side of the control's middle the flames start.
        /// </summary>
        public double OffsetX { get; set; }

        /// <summary>
        /// Height within the control at which the flames start (the top of the strip).
        /// </summary>
        public double OffsetY { get; set; }

        /// <summary>
        /// Creates the particles; each waits a random number of frames before it is first fired,
        /// so the flames do not rise in one block.
        /// </summary>
        public void FireParticle()
        {
            Children.Clear();
            _particles.Clear();
            for (int i = 0; i < ParticleCount; i++)
            {
                var shape = new Ellipse { Width = 6, Height = 6, Opacity = 0, Fill = Brushes.OrangeRed };
                Children.Add(shape);
                _particles.Add(new Particle { Shape = shape, Delay = _random.Next(ParticleLife) });
            }
        }

        /// <summary>
        /// Moves every particle one frame on: it rises, drifts sideways and fades; a particle at the
        /// end of its life is fired again from the strip.
        /// </summary>
        public void RenderParticles()
        {
            foreach (var particle in _particles)
            {
                if (particle.Delay > 0)
                {
                    particle.Delay--;
                    continue;
                }

                if (particle.Position == null || particle.Position.Z <= 0)
                {
                    // Z holds the frames the particle has left to live.
                    particle.Position = new Point3D(ActualWidth / 2 + (_random.NextDouble() - 0.5) * 2 * OffsetX, OffsetY, ParticleLife);
                    particle.SpeedX = (_random.NextDouble() - 0.5) * 0.6;
                    particle.SpeedY = 1 + _random.NextDouble() * 1.5;
                }
                else
                {
                    particle.Position.X += particle.SpeedX;
                    particle.Position.Y -= particle.SpeedY;
                    particle.Position.Z--;
                }

                double life = particle.Position.Z / ParticleLife;
                particle.Shape.Opacity = life;
                particle.Shape.Fill = life > 0.5 ? Brushes.OrangeRed : Brushes.Orange;
                SetLeft(particle.Shape, particle.Position.X - particle.Shape.Width / 2);
                SetTop(particle.Shape, particle.Position.Y - particle.Shape.Height / 2);
            }
        }

        private class Particle
        {
            public Ellipse Shape;
            public Point3D Position;
            public double SpeedX;
            public double SpeedY;
            public int Delay;
        }
    }
}
