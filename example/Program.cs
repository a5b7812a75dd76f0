using System;
using Animation;
using GameLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Example
{
    /// <summary>
    /// Loads a level and plays a walk clip the way a game does, through MonoGame's ContentManager
    /// over the Content folder beside the program.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            ContentManager content = new ContentManager(new GameServiceContainer(), "Content");

            LevelListEntry entry = content.Load<LevelListEntry>("LevelList");
            LevelData level = content.Load<LevelData>(entry.LevelFilename);
            Console.WriteLine("Level " + level.LevelName);
            foreach (LevelEntityData entity in level.Entities)
            {
                Console.WriteLine("  " + entity.Name + " (" + entity.EntityType + ") at " + entity.Position);
            }

            AnimationData walk = content.Load<AnimationData>("Walk");
            SkinnedAnimationPlayer player = new SkinnedAnimationPlayer(content.Load<SkinningData>("Skeleton"));
            player.OnTriggerAudio += cue => Console.WriteLine("  cue " + cue);
            player.StartAnimation(walk, new AnimationPlaybackOptions(false, 1));

            player.Update(TimeSpan.Zero);
            PrintHead(player);
            while (!player.IsFinished())
            {
                player.Update(TimeSpan.FromSeconds(0.25));
                PrintHead(player);
            }
        }

        /// <summary>Prints the clip time and the world position of bone 2, the head.</summary>
        private static void PrintHead(SkinnedAnimationPlayer player)
        {
            Console.WriteLine(player.CurrentTime.TotalSeconds.ToString("0.00") + "s head at " + player.GetWorldTransforms()[2].Translation);
        }
    }
}
