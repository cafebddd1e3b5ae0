// Stand-in for the XNA 3.1 members that MonoGame lacks: the GamerServices namespace (only named in
// using lines), SpriteBlendMode, SaveStateMode and SpriteBatch.Begin(SpriteBlendMode, SpriteSortMode,
// SaveStateMode), mapped onto MonoGame's Begin with the AlphaBlend blend state and the given sort mode.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    static class GamerServicesStub
    {
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    enum SpriteBlendMode { None, AlphaBlend, Additive }

    enum SaveStateMode { None, SaveState }

    static class SpriteBatchXna31
    {
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            spriteBatch.Begin(sortMode, BlendState.AlphaBlend);
        }
    }
}
