// Stand-in for the SkinnedModel library of XNA's "Skinned Model" sample (SkinningData, AnimationClip, Keyframe,
// AnimationPlayer and its SkinningData content reader), which no package registry serves.
// Written from what this game calls: a skinned model's Model.Tag holds a SkinningData, read by
// "SkinnedModel.SkinningDataReader, AvatarRumble2" (layout below); AnimationPlayer plays one clip at a time,
// looping at its end, and turns the keyframed bone transforms into world and skin matrices.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    #region Keyframe
    /// <summary>
    /// The transform of one bone (relative to its parent; in an avatar clip, to its bind pose) from a point in time
    /// of a clip on. CustomAvatarAnimation's clips use it too.
    /// </summary>
    public class Keyframe
    {
        private int bone;
        private TimeSpan time;
        private Matrix transform;

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            this.bone = bone;
            this.time = time;
            this.transform = transform;
        }

        public int Bone
        {
            get { return bone; }
        }

        public TimeSpan Time
        {
            get { return time; }
        }

        public Matrix Transform
        {
            get { return transform; }
        }
    }
    #endregion

    #region AnimationClip
    /// <summary>
    /// One named animation: its duration and its keyframes, sorted by time.
    /// </summary>
    public class AnimationClip
    {
        private TimeSpan duration;
        private List<Keyframe> keyframes;

        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            this.duration = duration;
            this.keyframes = keyframes;
        }

        public TimeSpan Duration
        {
            get { return duration; }
        }

        public List<Keyframe> Keyframes
        {
            get { return keyframes; }
        }
    }
    #endregion

    #region SkinningData
    /// <summary>
    /// What a skinned model carries in its Tag: its clips by name, its skeleton (bind pose, inverse bind pose,
    /// parent of each bone, -1 for the root) and the index of each bone by name.
    /// </summary>
    public class SkinningData
    {
        private Dictionary<string, AnimationClip> animationClips;
        private List<Matrix> bindPose;
        private List<Matrix> inverseBindPose;
        private List<int> skeletonHierarchy;
        private Dictionary<string, int> boneIndices;

        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
                            List<Matrix> inverseBindPose, List<int> skeletonHierarchy, Dictionary<string, int> boneIndices)
        {
            this.animationClips = animationClips;
            this.bindPose = bindPose;
            this.inverseBindPose = inverseBindPose;
            this.skeletonHierarchy = skeletonHierarchy;
            this.boneIndices = boneIndices;
        }

        public Dictionary<string, AnimationClip> AnimationClips
        {
            get { return animationClips; }
        }

        public List<Matrix> BindPose
        {
            get { return bindPose; }
        }

        public List<Matrix> InverseBindPose
        {
            get { return inverseBindPose; }
        }

        public List<int> SkeletonHierarchy
        {
            get { return skeletonHierarchy; }
        }

        public Dictionary<string, int> BoneIndices
        {
            get { return boneIndices; }
        }
    }
    #endregion

    #region AnimationPlayer
    /// <summary>
    /// Plays an AnimationClip on a SkinningData skeleton. Time loops at the clip's end; each bone keeps the
    /// transform of its last keyframe at or before the current time (its bind pose before its first one).
    /// </summary>
    public class AnimationPlayer
    {
        private SkinningData skinningData;
        private AnimationClip currentClip;
        private TimeSpan currentTime;
        private int currentKeyframe;

        private Matrix[] boneTransforms;
        private Matrix[] worldTransforms;
        private Matrix[] skinTransforms;

        public AnimationPlayer(SkinningData skinningData)
        {
            if (skinningData == null)
                throw new ArgumentNullException("skinningData");

            this.skinningData = skinningData;

            int boneCount = skinningData.BindPose.Count;
            boneTransforms = new Matrix[boneCount];
            worldTransforms = new Matrix[boneCount];
            skinTransforms = new Matrix[boneCount];
            skinningData.BindPose.CopyTo(boneTransforms, 0);
            for (int i = 0; i < boneCount; i++)
            {
                worldTransforms[i] = Matrix.Identity;
                skinTransforms[i] = Matrix.Identity;
            }
        }

        #region Accessors
        public AnimationClip CurrentClip
        {
            get { return currentClip; }
        }

        public TimeSpan CurrentTime
        {
            get { return currentTime; }
        }
        #endregion

        /// <summary>
        /// Starts a clip from its beginning, with every bone back in its bind pose.
        /// </summary>
        public void StartClip(AnimationClip clip)
        {
            if (clip == null)
                throw new ArgumentNullException("clip");

            currentClip = clip;
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        /// <summary>
        /// Advances (or sets) the clip's time, then recomputes the bone, world and skin transforms.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            updateBoneTransforms(time, relativeToCurrentTime);
            updateWorldTransforms(rootTransform);
            updateSkinTransforms();
        }

        /// <summary>
        /// Each bone's transform in world space (bone -> parent -> ... -> root transform).
        /// </summary>
        public Matrix[] GetWorldTransforms()
        {
            return worldTransforms;
        }

        /// <summary>
        /// Each bone's skinning matrix: inverse bind pose * world transform.
        /// </summary>
        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }

        #region Private helpers
        private void updateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (currentClip == null)
                throw new InvalidOperationException("AnimationPlayer.Update was called before StartClip.");

            TimeSpan duration = currentClip.Duration;

            if (relativeToCurrentTime)
                time += currentTime;

            // Loop at the end of the clip.
            bool looped = false;
            if (duration > TimeSpan.Zero)
            {
                if (time >= duration || time < TimeSpan.Zero)
                {
                    time = TimeSpan.FromTicks(((time.Ticks % duration.Ticks) + duration.Ticks) % duration.Ticks);
                    looped = true;
                }
            }
            else
                time = TimeSpan.Zero;

            // Going back in time (a loop): start again from the bind pose and the first keyframe.
            if (looped || time < currentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms, 0);
            }

            currentTime = time;

            List<Keyframe> keyframes = currentClip.Keyframes;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                Keyframe keyframe = keyframes[currentKeyframe];
                if (keyframe.Bone >= 0 && keyframe.Bone < boneTransforms.Length)
                    boneTransforms[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }
        }

        private void updateWorldTransforms(Matrix rootTransform)
        {
            List<int> skeletonHierarchy = skinningData.SkeletonHierarchy;

            // Parents come before their children in the skeleton.
            for (int bone = 0; bone < worldTransforms.Length; bone++)
            {
                int parent = skeletonHierarchy[bone];
                if (parent < 0 || parent >= bone)
                    worldTransforms[bone] = boneTransforms[bone] * rootTransform;
                else
                    worldTransforms[bone] = boneTransforms[bone] * worldTransforms[parent];
            }
        }

        private void updateSkinTransforms()
        {
            List<Matrix> inverseBindPose = skinningData.InverseBindPose;

            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = inverseBindPose[bone] * worldTransforms[bone];
        }
        #endregion
    }
    #endregion

    #region SkinningDataReader
    /// <summary>
    /// Reads a SkinningData (a skinned model's Tag) from an XNB:
    /// int32 clipCount; per clip: string name, int64 durationTicks, int32 keyframeCount, per keyframe: int32 bone,
    /// int64 timeTicks, matrix; int32 boneCount; boneCount matrices bind pose; boneCount matrices inverse bind pose;
    /// boneCount int32 parent indices (-1 for the root); int32 nameCount; per name: string boneName, int32 boneIndex.
    /// </summary>
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        public SkinningDataReader()
        {
        }

        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>();
            int clipCount = input.ReadInt32();
            for (int i = 0; i < clipCount; i++)
            {
                string name = input.ReadString();
                TimeSpan duration = TimeSpan.FromTicks(input.ReadInt64());

                int keyframeCount = input.ReadInt32();
                List<Keyframe> keyframes = new List<Keyframe>(keyframeCount);
                for (int k = 0; k < keyframeCount; k++)
                {
                    int bone = input.ReadInt32();
                    TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                    keyframes.Add(new Keyframe(bone, time, input.ReadMatrix()));
                }
                // Playback walks the keyframes in time order (OrderBy keeps same-time keyframes in file order).
                animationClips[name] = new AnimationClip(duration, keyframes.OrderBy(k => k.Time).ToList());
            }

            int boneCount = input.ReadInt32();
            List<Matrix> bindPose = new List<Matrix>(boneCount);
            for (int i = 0; i < boneCount; i++)
                bindPose.Add(input.ReadMatrix());
            List<Matrix> inverseBindPose = new List<Matrix>(boneCount);
            for (int i = 0; i < boneCount; i++)
                inverseBindPose.Add(input.ReadMatrix());
            List<int> skeletonHierarchy = new List<int>(boneCount);
            for (int i = 0; i < boneCount; i++)
                skeletonHierarchy.Add(input.ReadInt32());

            Dictionary<string, int> boneIndices = new Dictionary<string, int>();
            int nameCount = input.ReadInt32();
            for (int i = 0; i < nameCount; i++)
            {
                string boneName = input.ReadString();
                boneIndices[boneName] = input.ReadInt32();
            }

            return new SkinningData(animationClips, bindPose, inverseBindPose, skeletonHierarchy, boneIndices);
        }
    }
    #endregion
}
