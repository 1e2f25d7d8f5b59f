/*
 * Fades a target in from opacity 0 while it slides back to translation 0,0 from 50 units off on
 * the side that Direction names; the base Begin waits out the delay and skips a null target.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using BrinoRen.Animations.Base;

namespace BrinoRen.Animations
{
    /// <summary>
    /// Fades the target in while it slides into place from the given direction.
    /// </summary>
    public class FadeInAnimation : AnimationBase
    {
        private const double Offset = 50d;

        public AnimationDirection Direction { get; set; } = AnimationDirection.Up;

        protected override Task BeginAnimation()
        {
            Target.Opacity = 0;
            switch (Direction)
            {
                case AnimationDirection.Up: Target.TranslationY = Offset; break;
                case AnimationDirection.Down: Target.TranslationY = -Offset; break;
                case AnimationDirection.Left: Target.TranslationX = Offset; break;
                case AnimationDirection.Right: Target.TranslationX = -Offset; break;
            }

            // The fade and the slide run together and finish when both do. For example, Up starts
            // at TranslationY 50 and rises to 0, and TranslateTo also resets X to 0.
            return Task.WhenAll(
                Target.FadeTo(1, Duration),
                Target.TranslateTo(0, 0, Duration));
        }
    }
}
