using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using BrinoRen.Animations.Base;

namespace BrinoRen.Animations
{
    /// <summary>
    /// Runs its animations one after the other; an animation without its own target uses the
    /// story board's.
    /// </summary>
    [ContentProperty("Animations")]
    public class StoryBoard : AnimationBase
    {
        public List<AnimationBase> Animations { get; } = new List<AnimationBase>();

        protected override async Task BeginAnimation()
        {
            foreach (var animation in Animations)
            {
                if (animation.Target == null)
                    animation.Target = Target;

                await animation.Begin();
            }
        }
    }
}
