"""Placeholder avatar animation clips: every CustomAvatarAnimationData the game loads (found by reading the
Load<CustomAvatarAnimationData>("...") calls in src/), each a short swing of the arms, legs and back as XNB read by
"CustomAvatarAnimation.CustomAvatarAnimationDataReader, AvatarRumble2".
Usage: python3 make_animations.py <OutDir>/Content"""
import glob
import math
import os
import re
import struct
import sys
import zlib

sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
import xnb  # noqa: E402

READER = ("CustomAvatarAnimation.CustomAvatarAnimationDataReader, AvatarRumble2", 0)
LOAD_CALL = re.compile(r'Load<\s*(?:CustomAvatarAnimation\s*\.\s*)?CustomAvatarAnimationData\s*>\s*\(\s*@?"([^"]+)"\s*\)')
TICKS_PER_SECOND = 10000000

# Avatar bones (XNA's AvatarBone indices) swung by every clip, with the phase of their swing.
BONES = ((20, 0.0), (22, math.pi), (25, 0.0), (28, math.pi), (6, math.pi), (8, 0.0), (5, 0.5 * math.pi))
STEPS = 4  # keyframes per bone over the clip


def asset_names(src):
    names = set()
    for path in glob.glob(os.path.join(src, "**", "*.cs"), recursive=True):
        with open(path, encoding="utf-8", errors="replace") as f:
            names.update(m.group(1).replace("\\", "/") for m in LOAD_CALL.finditer(f.read()))
    return sorted(names)


def clip_length(name):
    """Attacks and taunts get 1 s (their hit spheres and delayed actions in the code reach frame 55 at 60 fps);
    moves, falls, landings and the rest 0.5 s."""
    if re.search(r"Jab|Tilt|Smash|DashA|^[NFUDB]Air$|Taunt", name):
        return 1.0
    return 0.5


def rotation_x(angle):
    c, s = math.cos(angle), math.sin(angle)
    return (1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1)


def clip(asset):
    name = asset.rsplit("/", 1)[-1]
    length = clip_length(name)
    amplitude = math.radians(15 + zlib.crc32(asset.encode("utf-8")) % 25)

    keyframes = []
    for step in range(STEPS):
        ticks = int(length * TICKS_PER_SECOND * step / STEPS)
        for bone, phase in BONES:
            angle = amplitude * math.sin(2 * math.pi * step / STEPS + phase)
            keyframes.append(struct.pack("<iq", bone, ticks) + xnb.matrix(rotation_x(angle)))

    # One expression keyframe: a neutral face (LeftEye, LeftEyebrow, Mouth, RightEye, RightEyebrow) from the start.
    expressions = [struct.pack("<q5i", 0, 0, 0, 0, 0, 0)]

    body = (xnb.varint(1) + xnb.string(name) + struct.pack("<q", int(length * TICKS_PER_SECOND))
            + struct.pack("<i", len(keyframes)) + b"".join(keyframes)
            + struct.pack("<i", len(expressions)) + b"".join(expressions))
    return xnb.xnb([READER], body)


def main(root):
    src = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "src")
    for asset in asset_names(src):
        xnb.write(root, asset, clip(asset))


if __name__ == "__main__":
    main(sys.argv[1])
