// Stand-in for AndroidViewAnimations' YoYo: animations are not shown, so playing one does nothing.
namespace AndroidViewAnimations
{
    public enum Techniques
    {
        Tada,
    }

    public partial class YoYo
    {
        public static AnimationComposer With(Techniques technique)
        {
            return new AnimationComposer();
        }

        public partial class AnimationComposer
        {
            public AnimationComposer Duration(long duration) => this;

            public AnimationComposer Delay(long delay) => this;

            public void PlayOn(Android.Views.View target)
            {
            }
        }
    }
}
