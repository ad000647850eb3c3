// Stand-in for the Xbox 360 avatar types of Microsoft.Xna.Framework.GamerServices (XNA 4.0): AvatarDescription,
// AvatarRenderer, AvatarBone, AvatarAnimation, AvatarExpression and IAvatarAnimation, which MonoGame does not have.
// The avatar renderer is not rebuilt: Draw draws nothing. The skeleton keeps XNA's 71 bones, with the bone
// indices of XNA's AvatarBone (Root 0, BackLower 1, HipLeft 2, ... SpecialRight 49), parents listed before
// their children and a bind pose of plain offsets (a figure standing on y = 0 with its head bone at y = 1.43,
// facing +Z, arms held out, its left along +X), so code walking the skeleton finds the joints about where an
// avatar has them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    #region Expressions

    public enum AvatarEye
    {
        Neutral = 0,
    }

    public enum AvatarEyebrow
    {
        Neutral = 0,
    }

    public enum AvatarMouth
    {
        Neutral = 0,
    }

    public struct AvatarExpression
    {
        public AvatarEye LeftEye { get; set; }
        public AvatarEyebrow LeftEyebrow { get; set; }
        public AvatarMouth Mouth { get; set; }
        public AvatarEye RightEye { get; set; }
        public AvatarEyebrow RightEyebrow { get; set; }
    }

    #endregion

    #region AvatarDescription

    public class AvatarDescription
    {
        private readonly bool isValid;

        private AvatarDescription(bool isValid)
        {
            this.isValid = isValid;
        }

        public bool IsValid
        {
            get { return isValid; }
        }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription(true);
        }

        // Without Xbox LIVE no gamer's avatar can be fetched: the result is at once an invalid description.
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            TaskCompletionSource<AvatarDescription> result = new TaskCompletionSource<AvatarDescription>(state);
            result.SetResult(new AvatarDescription(false));
            if (callback != null)
                callback(result.Task);
            return result.Task;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return ((Task<AvatarDescription>)result).Result;
        }
    }

    #endregion

    #region AvatarRenderer

    public enum AvatarRendererState
    {
        Ready,
    }

    public enum AvatarBone
    {
        PropLeft = 41,
    }

    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        // Parent of each bone (-1 for the root).
        private static readonly int[] parents =
        {
            -1, 0, 0, 0, 0, 1, 2, 2, 3, 3,              //  0-9: root, back, hips, knees
            5, 6, 5, 5, 5, 8, 5, 12, 16, 14,            // 10-19: ankles, collars, neck, head
            12, 11, 16, 15, 19, 20, 20, 22, 22, 25,     // 20-29: shoulders, toes, elbows
            25, 28, 28, 25, 25, 28, 28,                 // 30-36: wrists
            33, 33, 33, 33, 33, 33, 33,                 // 37-43: left fingers, prop, special, thumb
            36, 36, 36, 36, 36, 36, 36,                 // 44-50: right fingers, prop, special, thumb
            37, 38, 39, 40, 43, 44, 45, 46, 47, 50,     // 51-60: second finger joints
            51, 52, 53, 54, 55, 56, 57, 58, 59, 60,     // 61-70: third finger joints
        };

        // Offset of each bone from its parent in the bind pose.
        private static readonly Vector3[] offsets =
        {
            new Vector3(0, 0.85f, 0), new Vector3(0, 0.08f, 0), new Vector3(0.09f, -0.05f, 0), new Vector3(-0.09f, -0.05f, 0),
            new Vector3(0, 0, 0), new Vector3(0, 0.18f, 0), new Vector3(0, -0.38f, 0), new Vector3(0, -0.19f, 0),
            new Vector3(0, -0.38f, 0), new Vector3(0, -0.19f, 0),
            new Vector3(0, 0.1f, 0), new Vector3(0, -0.38f, 0), new Vector3(0.04f, 0.2f, 0), new Vector3(0, 0.1f, 0),
            new Vector3(0, 0.24f, 0), new Vector3(0, -0.38f, 0), new Vector3(-0.04f, 0.2f, 0), new Vector3(0.06f, 0, 0),
            new Vector3(-0.06f, 0, 0), new Vector3(0, 0.08f, 0),
            new Vector3(0.12f, 0, 0), new Vector3(0, -0.04f, 0.12f), new Vector3(-0.12f, 0, 0), new Vector3(0, -0.04f, 0.12f),
            new Vector3(0, 0.12f, 0), new Vector3(0.26f, 0, 0), new Vector3(0.13f, 0, 0), new Vector3(-0.13f, 0, 0),
            new Vector3(-0.26f, 0, 0), new Vector3(0.12f, 0, 0),
            new Vector3(0.12f, 0, 0), new Vector3(-0.12f, 0, 0), new Vector3(-0.12f, 0, 0), new Vector3(0.24f, 0, 0),
            new Vector3(0.06f, 0, 0), new Vector3(-0.06f, 0, 0), new Vector3(-0.24f, 0, 0),
            new Vector3(0.07f, 0, 0.03f), new Vector3(0.075f, 0, 0.01f), new Vector3(0.07f, 0, -0.01f), new Vector3(0.06f, 0, -0.03f),
            new Vector3(0.06f, -0.02f, 0), new Vector3(0.04f, 0, 0), new Vector3(0.03f, 0, 0.03f),
            new Vector3(-0.07f, 0, 0.03f), new Vector3(-0.075f, 0, 0.01f), new Vector3(-0.07f, 0, -0.01f), new Vector3(-0.06f, 0, -0.03f),
            new Vector3(-0.06f, -0.02f, 0), new Vector3(-0.04f, 0, 0), new Vector3(-0.03f, 0, 0.03f),
            new Vector3(0.025f, 0, 0), new Vector3(0.025f, 0, 0), new Vector3(0.025f, 0, 0), new Vector3(0.02f, 0, 0),
            new Vector3(0.025f, 0, 0.01f), new Vector3(-0.025f, 0, 0), new Vector3(-0.025f, 0, 0), new Vector3(-0.025f, 0, 0),
            new Vector3(-0.02f, 0, 0), new Vector3(-0.025f, 0, 0.01f),
            new Vector3(0.02f, 0, 0), new Vector3(0.02f, 0, 0), new Vector3(0.02f, 0, 0), new Vector3(0.015f, 0, 0),
            new Vector3(0.02f, 0, 0.01f), new Vector3(-0.02f, 0, 0), new Vector3(-0.02f, 0, 0), new Vector3(-0.02f, 0, 0),
            new Vector3(-0.015f, 0, 0), new Vector3(-0.02f, 0, 0.01f),
        };

        private static readonly ReadOnlyCollection<Matrix> bindPose = Array.AsReadOnly(Array.ConvertAll(offsets, Matrix.CreateTranslation));
        private static readonly ReadOnlyCollection<int> parentBones = Array.AsReadOnly(parents);

        private bool isDisposed = false;

        /// <summary>
        /// The description is not used, so every renderer has the same skeleton and draws nothing.
        /// </summary>
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public Vector3 AmbientLightColor { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 LightDirection { get; set; }

        /// <summary>
        /// Always Ready, whatever description was given. XNA's renderer starts at Loading and
        /// reports Unavailable when the avatar cannot be shown.
        /// </summary>
        public AvatarRendererState State
        {
            get { return AvatarRendererState.Ready; }
        }

        public ReadOnlyCollection<Matrix> BindPose
        {
            get { return bindPose; }
        }

        public ReadOnlyCollection<int> ParentBones
        {
            get { return parentBones; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    #endregion

    #region Animations

    public interface IAvatarAnimation
    {
        TimeSpan CurrentPosition { get; set; }
        TimeSpan Length { get; }
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        AvatarExpression Expression { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    public enum AvatarAnimationPreset
    {
        Stand0,
    }

    // A preset animation holds the bind pose (every bone transform the identity) and a neutral face.
    public class AvatarAnimation
    {
        private static readonly ReadOnlyCollection<Matrix> boneTransforms = Array.AsReadOnly(CreateIdentities());

        /// <summary>
        /// The preset is ignored and the pose never changes. XNA's AvatarAnimation plays the chosen
        /// preset and advances it through Update.
        /// </summary>
        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        private static Matrix[] CreateIdentities()
        {
            Matrix[] identities = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < identities.Length; i++)
                identities[i] = Matrix.Identity;
            return identities;
        }
    }

    #endregion
}
