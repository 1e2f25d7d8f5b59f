using System.Threading.Tasks;
using Xamarin.Forms;

namespace BrinoRen.Animations.Base
{
    public enum AnimationDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// An animation of a visual element: waits Delay milliseconds, then runs for Duration
    /// milliseconds.
    /// </summary>
    public abstract class AnimationBase
    {
        public VisualElement Target { get; set; }

        public uint Duration { get; set; } = 1000;

        public int Delay { get; set; }

        public async Task Begin()
        {
            if (Delay > 0)
                await Task.Delay(Delay);

            if (Target != null)
                await BeginAnimation();
        }

        protected abstract Task BeginAnimation();
    }
}
