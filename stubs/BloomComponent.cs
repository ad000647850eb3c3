// Stand-in for BloomPostprocess.BloomComponent, the bloom post-process of the XNA Bloom sample (a renderer
// with its own shaders, not rebuilt here): it adds no bloom and leaves each frame as the game drew it.
using Microsoft.Xna.Framework;

namespace BloomPostprocess
{
    public class BloomComponent : DrawableGameComponent
    {
        public BloomComponent(Game game)
            : base(game)
        {
        }

        // The sample redirects the frame into its own render target here; the stand-in draws straight to the screen.
        public void BeginDraw()
        {
        }
    }
}
