// Stand-in for the CustomAvatarAnimation library of XNA's "Custom Avatar Animation" sample
// (CustomAvatarAnimationData, ExpressionKeyframe, CustomAvatarAnimationPlayer and the data's content
// reader), which no package registry serves. Its bone keyframes are SkinnedModel.Keyframe.
// Written from what this game calls: each avatar fighter loads its clips with Content.Load<CustomAvatarAnimationData>
// (read by "CustomAvatarAnimation.CustomAvatarAnimationDataReader, AvatarRumble2", layout below) and plays them
// through CustomAvatarAnimationPlayer as an IAvatarAnimation.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Keyframe = SkinnedModel.Keyframe;

namespace CustomAvatarAnimation
{
    #region ExpressionKeyframe
    /// <summary>
    /// The avatar's face from a point in time of a clip on.
    /// </summary>
    public class ExpressionKeyframe
    {
        private TimeSpan time;
        private AvatarExpression expression;

        public ExpressionKeyframe(TimeSpan time, AvatarExpression expression)
        {
            this.time = time;
            this.expression = expression;
        }

        public TimeSpan Time
        {
            get { return time; }
        }

        public AvatarExpression Expression
        {
            get { return expression; }
        }
    }
    #endregion

    #region CustomAvatarAnimationData
    /// <summary>
    /// One avatar clip as it is stored: name, length, bone keyframes and expression keyframes.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        private string name;
        private TimeSpan length;
        private List<Keyframe> keyframes;
        private List<ExpressionKeyframe> expressionKeyframes;

        public CustomAvatarAnimationData(string name, TimeSpan length, List<Keyframe> keyframes,
                                         List<ExpressionKeyframe> expressionKeyframes)
        {
            this.name = name;
            this.length = length;
            this.keyframes = keyframes;
            this.expressionKeyframes = expressionKeyframes;
        }

        public string Name
        {
            get { return name; }
        }

        public TimeSpan Length
        {
            get { return length; }
        }

        public List<Keyframe> Keyframes
        {
            get { return keyframes; }
        }

        public List<ExpressionKeyframe> ExpressionKeyframes
        {
            get { return expressionKeyframes; }
        }
    }
    #endregion

    #region CustomAvatarAnimationPlayer
    /// <summary>
    /// Plays a custom avatar clip: time advances by Update, looping or stopping at Length; each of the avatar's
    /// bones keeps the transform of its last keyframe at or before the current time (identity, the bind pose,
    /// before its first one), and the expression is the last expression keyframe's (neutral before the first).
    /// </summary>
    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        private TimeSpan length;
        private List<Keyframe> keyframes;
        private List<ExpressionKeyframe> expressionKeyframes;

        private TimeSpan currentPosition = TimeSpan.Zero;
        private int currentKeyframe = 0;
        private int currentExpressionKeyframe = 0;
        private Matrix[] boneTransforms;
        private ReadOnlyCollection<Matrix> boneTransformsView;
        private AvatarExpression expression = new AvatarExpression();

        // The callers pass the clip's name too; playback does not need it.
        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes,
                                           List<ExpressionKeyframe> expressionKeyframes)
        {
            this.length = length;
            // Playback walks the keyframes in time order (OrderBy keeps same-time keyframes in file order).
            this.keyframes = (keyframes ?? new List<Keyframe>()).OrderBy(k => k.Time).ToList();
            this.expressionKeyframes = (expressionKeyframes ?? new List<ExpressionKeyframe>()).OrderBy(k => k.Time).ToList();

            boneTransforms = new Matrix[AvatarRenderer.BoneCount];
            boneTransformsView = new ReadOnlyCollection<Matrix>(boneTransforms);
            restart();
            applyKeyframes();
        }

        #region IAvatarAnimation
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransformsView; }
        }

        public AvatarExpression Expression
        {
            get { return expression; }
        }

        public TimeSpan Length
        {
            get { return length; }
        }

        /// <summary>
        /// The time within the clip; setting it moves the bones and expression to that time.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                currentPosition = clampToLength(value);
                restart();
                applyKeyframes();
            }
        }

        /// <summary>
        /// Advances the clip by elapsedAnimationTime; at its end it loops when loop is set, otherwise it stays at
        /// its last frame.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = currentPosition + elapsedAnimationTime;

            if (position >= length)
            {
                if (loop && length > TimeSpan.Zero)
                {
                    currentPosition = TimeSpan.FromTicks(position.Ticks % length.Ticks);
                    restart();
                }
                else
                    currentPosition = length;
            }
            else
                currentPosition = position;

            applyKeyframes();
        }
        #endregion

        #region Private helpers
        private TimeSpan clampToLength(TimeSpan time)
        {
            if (time < TimeSpan.Zero)
                return TimeSpan.Zero;
            if (time > length)
                return length;
            return time;
        }

        // Back to the bind pose and a neutral face, before the first keyframe.
        private void restart()
        {
            currentKeyframe = 0;
            currentExpressionKeyframe = 0;
            for (int i = 0; i < boneTransforms.Length; i++)
                boneTransforms[i] = Matrix.Identity;
            expression = new AvatarExpression();
        }

        // Applies every keyframe not yet applied whose time has come.
        private void applyKeyframes()
        {
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentPosition)
            {
                Keyframe keyframe = keyframes[currentKeyframe];
                if (keyframe.Bone >= 0 && keyframe.Bone < boneTransforms.Length)
                    boneTransforms[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }

            while (currentExpressionKeyframe < expressionKeyframes.Count &&
                   expressionKeyframes[currentExpressionKeyframe].Time <= currentPosition)
            {
                expression = expressionKeyframes[currentExpressionKeyframe].Expression;
                currentExpressionKeyframe++;
            }
        }
        #endregion
    }
    #endregion

    #region CustomAvatarAnimationDataReader
    /// <summary>
    /// Reads a CustomAvatarAnimationData from an XNB:
    /// string name; int64 lengthTicks; int32 keyframeCount; per keyframe: int32 bone, int64 timeTicks, matrix;
    /// int32 expressionCount; per expression keyframe: int64 timeTicks, int32 LeftEye, LeftEyebrow, Mouth,
    /// RightEye, RightEyebrow.
    /// </summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        public CustomAvatarAnimationDataReader()
        {
        }

        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            string name = input.ReadString();
            TimeSpan length = TimeSpan.FromTicks(input.ReadInt64());

            int keyframeCount = input.ReadInt32();
            List<Keyframe> keyframes = new List<Keyframe>(keyframeCount);
            for (int i = 0; i < keyframeCount; i++)
            {
                int bone = input.ReadInt32();
                TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                keyframes.Add(new Keyframe(bone, time, input.ReadMatrix()));
            }

            int expressionCount = input.ReadInt32();
            List<ExpressionKeyframe> expressionKeyframes = new List<ExpressionKeyframe>(expressionCount);
            for (int i = 0; i < expressionCount; i++)
            {
                TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                AvatarExpression expression = new AvatarExpression();
                expression.LeftEye = (AvatarEye)input.ReadInt32();
                expression.LeftEyebrow = (AvatarEyebrow)input.ReadInt32();
                expression.Mouth = (AvatarMouth)input.ReadInt32();
                expression.RightEye = (AvatarEye)input.ReadInt32();
                expression.RightEyebrow = (AvatarEyebrow)input.ReadInt32();
                expressionKeyframes.Add(new ExpressionKeyframe(time, expression));
            }

            return new CustomAvatarAnimationData(name, length, keyframes, expressionKeyframes);
        }
    }
    #endregion
}
