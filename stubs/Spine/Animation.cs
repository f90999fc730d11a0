/*
 * Stands in for Spine's Animation: a clip known only by its name.
 */
namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }

        internal Animation(string name)
        {
            Name = name;
        }
    }
}
