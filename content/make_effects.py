"""Writes the placeholder Effects the game loads: Content/Shaders/SkinnedRimLight.xnb, CollisionModel.xnb and
PointSprite.xnb. Each is an XNB read by MonoGame's EffectReader (int32 length, then the effect code) around an MGFX
blob as MonoGame 3.8.3 DesktopGL reads it: "MGFX", version 10, profile 0 (OpenGL), a 4-byte cache key (distinct per
effect), then constant buffers, shaders (GLSL text), parameters, techniques with their passes, and "MGFX" again.

The GLSL follows what MojoShader emits and what MonoGame's GL path binds by name: each shader's uniforms live in one
vec4 array (vs_uniforms_vec4 / ps_uniforms_vec4) that MonoGame fills from the effect's constant buffer of that name
with glUniform4fv; matrices are stored transposed (one register per column), so `row vector * mat4(4 registers)`
is XNA's `Vector4.Transform`. Vertex attributes are vs_v<n>, matched to the vertex declaration by usage and usage
index; samplers are ps_s<n>, bound to texture slot n from their Texture parameter. Every vertex shader ends with
MonoGame's posFixup lines (y flip for render targets, half-pixel offset, D3D depth range [0,1] to GL's [-1,1]).
The models' vertex layout: Position, Normal, TextureCoordinate0, BlendIndices0 (Byte4, unnormalised), BlendWeight0.
Usage: python3 make_effects.py <OutDir>/Content"""
import os
import struct
import sys
import zlib

sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
import xnb  # noqa: E402

EFFECT_READER = "Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework"
MGFX_VERSION = 10
PROFILE_OPENGL = 0

# EffectParameterClass, EffectParameterType, VertexElementUsage (MonoGame enums)
SCALAR, VECTOR, MATRIX, OBJECT = 0, 1, 2, 3
SINGLE, TEXTURE2D = 3, 7
POSITION, TEXCOORD, NORMAL, BLENDINDICES, BLENDWEIGHT = 0, 2, 3, 6, 7
ATTRIBUTES = {"vs_v0": (POSITION, 0), "vs_v1": (NORMAL, 0), "vs_v2": (TEXCOORD, 0),
              "vs_v3": (BLENDINDICES, 0), "vs_v4": (BLENDWEIGHT, 0)}

# BlendState.NonPremultiplied (src alpha, inverse src alpha) and RasterizerState.CullNone, as a pass writes them
NON_PREMULTIPLIED = struct.pack("<14Bi", 0, 5, 4, 255, 255, 255, 255, 0, 5, 4, 15, 15, 15, 15, -1)
CULL_NONE = struct.pack("<BfB??f", 0, 0.0, 0, True, False, 0.0)

GLSL_HEADER = "#ifdef GL_ES\nprecision highp float;\nprecision mediump int;\n#endif\n\n"
POS_FIXUP = """
\tgl_Position.y = gl_Position.y * posFixup.y;
\tgl_Position.xy += posFixup.zw * gl_Position.ww;
\tgl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
"""


# MGFX writer
def i32(n):
    return struct.pack("<i", n)


def parameter(cls, typ, name, rows, columns, elements=()):
    """One EffectParameter: class, type, name, semantic, annotations, rows, columns, elements, struct members and
    (for a float parameter without elements) its initial data: identity for matrices, zeros otherwise."""
    data = xnb.string(name) + xnb.string("") + i32(0) + bytes([rows, columns])
    data = bytes([cls, typ]) + data + i32(len(elements)) + b"".join(elements) + i32(0)
    if typ == SINGLE and not elements:
        data += xnb.matrix() if cls == MATRIX else bytes(4 * rows * columns)
    return data


def param_bytes(kind, name):
    if kind == "float":
        return parameter(SCALAR, SINGLE, name, 1, 1)
    if kind in ("float2", "float3", "float4"):
        return parameter(VECTOR, SINGLE, name, 1, int(kind[-1]))
    if kind == "float4x4":
        return parameter(MATRIX, SINGLE, name, 4, 4)
    if kind.startswith("float4x4["):
        count = int(kind[9:-1])
        return parameter(MATRIX, SINGLE, name, 4, 4, [parameter(MATRIX, SINGLE, "", 4, 4)] * count)
    if kind == "texture2D":
        return parameter(OBJECT, TEXTURE2D, name, 0, 0)
    raise ValueError(kind)


def registers(kind):
    """vec4 registers a parameter takes in its shader's uniform array."""
    if kind == "float4x4":
        return 4
    if kind.startswith("float4x4["):
        return 4 * int(kind[9:-1])
    return 1


def effect(params, shaders, techniques):
    """params: [(name, kind)]; shaders: {key: (is_vertex, glsl, [uniform parameter names in register order],
    [(sampler name, texture parameter name)])}; techniques: [(name, vertex shader key, pixel shader key,
    blend state bytes or None, rasterizer state bytes or None)]. Returns the MGFX blob."""
    index = {name: i for i, (name, _) in enumerate(params)}
    kinds = dict(params)
    keys = list(shaders)
    cbuffers = []
    shader_data = b""
    for key in keys:
        is_vertex, glsl, uniforms, samplers = shaders[key]
        cbuffer_list = []
        if uniforms:
            entries, offset = [], 0
            for name in uniforms:
                entries.append((index[name], offset * 16))
                offset += registers(kinds[name])
            cbuffer_list.append(len(cbuffers))
            cbuffers.append(xnb.string("vs_uniforms_vec4" if is_vertex else "ps_uniforms_vec4") +
                            struct.pack("<h", offset * 16) + i32(len(entries)) +
                            b"".join(struct.pack("<iH", p, o) for p, o in entries))
            assert "uniform vec4 %s_uniforms_vec4[%d];" % ("vs" if is_vertex else "ps", offset) in glsl, key
        code = (GLSL_HEADER + glsl).encode("ascii")
        shader_data += bytes([is_vertex]) + i32(len(code)) + code
        shader_data += bytes([len(samplers)])
        for slot, (sampler, texture) in enumerate(samplers):
            shader_data += bytes([0, slot, slot, 0]) + xnb.string(sampler) + bytes([index[texture]])
        shader_data += bytes([len(cbuffer_list)] + cbuffer_list)
        attributes = [a for a in ATTRIBUTES if is_vertex and "attribute vec4 %s;" % a in glsl]
        shader_data += bytes([len(attributes)])
        for a in attributes:
            usage, usage_index = ATTRIBUTES[a]
            shader_data += xnb.string(a) + bytes([usage, usage_index]) + struct.pack("<h", 0)

    body = i32(len(cbuffers)) + b"".join(cbuffers) + i32(len(keys)) + shader_data
    body += i32(len(params)) + b"".join(param_bytes(kind, name) for name, kind in params)
    body += i32(len(techniques))
    for name, vs, ps, blend, raster in techniques:
        body += xnb.string(name) + i32(0) + i32(1)  # no annotations, one pass
        body += xnb.string("Pass1") + i32(0) + i32(keys.index(vs)) + i32(keys.index(ps))
        body += (b"\x01" + blend if blend else b"\x00") + b"\x00" + (b"\x01" + raster if raster else b"\x00")
    body += b"MGFX"
    key = zlib.crc32(body) - (1 << 31)
    return b"MGFX" + bytes([MGFX_VERSION, PROFILE_OPENGL]) + i32(key) + body


def effect_xnb(blob):
    return xnb.xnb([(EFFECT_READER, 0)], xnb.varint(1) + i32(len(blob)) + blob)


# Shaders/SkinnedRimLight
SRL_PARAMS = [("AmbientColor", "float4"), ("AmbientIntensity", "float"), ("DiffuseLightDirection", "float3"),
              ("DiffuseColor", "float4"), ("DiffuseIntensity", "float"), ("RimColor", "float4"),
              ("RimIntensity", "float"), ("CameraDirection", "float3"), ("ViewProjection", "float4x4"),
              ("World", "float4x4"), ("Texture", "texture2D"), ("Bones", "float4x4[64]")]

# Rigid: World then ViewProjection. Varyings: vTexCoord0 = uv, vTexCoord1 = world normal.
SRL_VS_RIGID = """uniform vec4 vs_uniforms_vec4[8];
uniform vec4 posFixup;
attribute vec4 vs_v0;
attribute vec4 vs_v1;
attribute vec4 vs_v2;
varying vec4 vTexCoord0;
varying vec4 vTexCoord1;

void main()
{
\tmat4 viewProjection = mat4(vs_uniforms_vec4[0], vs_uniforms_vec4[1], vs_uniforms_vec4[2], vs_uniforms_vec4[3]);
\tmat4 world = mat4(vs_uniforms_vec4[4], vs_uniforms_vec4[5], vs_uniforms_vec4[6], vs_uniforms_vec4[7]);
\tgl_Position = (vec4(vs_v0.xyz, 1.0) * world) * viewProjection;
\tvTexCoord0 = vs_v2;
\tvTexCoord1 = vec4(vs_v1.xyz, 0.0) * world;
""" + POS_FIXUP + "}\n"

# Skinned: the bone matrices already hold the world transform (AnimationPlayer's root transform), so World is unused.
SRL_VS_SKINNED = """uniform vec4 vs_uniforms_vec4[260];
uniform vec4 posFixup;
attribute vec4 vs_v0;
attribute vec4 vs_v1;
attribute vec4 vs_v2;
attribute vec4 vs_v3;
attribute vec4 vs_v4;
varying vec4 vTexCoord0;
varying vec4 vTexCoord1;

mat4 bone(float i)
{
\tint r = 4 + 4 * int(clamp(i, 0.0, 63.0));
\treturn mat4(vs_uniforms_vec4[r], vs_uniforms_vec4[r + 1], vs_uniforms_vec4[r + 2], vs_uniforms_vec4[r + 3]);
}

void main()
{
\tmat4 viewProjection = mat4(vs_uniforms_vec4[0], vs_uniforms_vec4[1], vs_uniforms_vec4[2], vs_uniforms_vec4[3]);
\tmat4 skin = bone(vs_v3.x) * vs_v4.x + bone(vs_v3.y) * vs_v4.y + bone(vs_v3.z) * vs_v4.z + bone(vs_v3.w) * vs_v4.w;
\tgl_Position = vec4((vec4(vs_v0.xyz, 1.0) * skin).xyz, 1.0) * viewProjection;
\tvTexCoord0 = vs_v2;
\tvTexCoord1 = vec4(vs_v1.xyz, 0.0) * skin;
""" + POS_FIXUP + "}\n"

# texture * (ambient + diffuse) [+ rim]
SRL_PS_LIT = """uniform vec4 ps_uniforms_vec4[%d];
uniform sampler2D ps_s0;
varying vec4 vTexCoord0;
varying vec4 vTexCoord1;

vec3 unit(vec3 v)
{
\treturn v * inversesqrt(max(dot(v, v), 1e-12));
}

void main()
{
\tvec3 normal = unit(vTexCoord1.xyz);
\tvec4 colour = texture2D(ps_s0, vTexCoord0.xy);
\tfloat diffuse = max(dot(normal, -unit(ps_uniforms_vec4[2].xyz)), 0.0);
\tvec3 light = ps_uniforms_vec4[0].rgb * ps_uniforms_vec4[1].x + ps_uniforms_vec4[3].rgb * ps_uniforms_vec4[4].x * diffuse;
\tgl_FragColor = vec4(colour.rgb * light, colour.a);
%s}
"""
SRL_RIM = """\tfloat rim = 1.0 - max(dot(normal, unit(ps_uniforms_vec4[7].xyz)), 0.0);
\tgl_FragColor.rgb += ps_uniforms_vec4[5].rgb * ps_uniforms_vec4[6].x * rim * rim;
"""

SRL_PS_UNLIT = """uniform sampler2D ps_s0;
varying vec4 vTexCoord0;

void main()
{
\tgl_FragColor = texture2D(ps_s0, vTexCoord0.xy);
}
"""

LIT_UNIFORMS = ["AmbientColor", "AmbientIntensity", "DiffuseLightDirection", "DiffuseColor", "DiffuseIntensity"]
SRL_SHADERS = {
    "vs_rigid": (True, SRL_VS_RIGID, ["ViewProjection", "World"], []),
    "vs_skinned": (True, SRL_VS_SKINNED, ["ViewProjection", "Bones"], []),
    "ps_rim": (False, SRL_PS_LIT % (8, SRL_RIM), LIT_UNIFORMS + ["RimColor", "RimIntensity", "CameraDirection"],
               [("ps_s0", "Texture")]),
    "ps_lit": (False, SRL_PS_LIT % (5, ""), LIT_UNIFORMS, [("ps_s0", "Texture")]),
    "ps_unlit": (False, SRL_PS_UNLIT, [], [("ps_s0", "Texture")]),
}
SRL_TECHNIQUES = [("Common_SkinnedRimLit", "vs_skinned", "ps_rim", None, None),
                  ("Common_RimLit", "vs_rigid", "ps_rim", None, None),
                  ("Common", "vs_rigid", "ps_lit", None, None),
                  ("Unlit", "vs_rigid", "ps_unlit", None, None)]


# Shaders/CollisionModel
CM_PARAMS = [("Colour", "float4"), ("View", "float4x4"), ("Projection", "float4x4"), ("World", "float4x4")]

CM_VS = """uniform vec4 vs_uniforms_vec4[12];
uniform vec4 posFixup;
attribute vec4 vs_v0;

void main()
{
\tmat4 world = mat4(vs_uniforms_vec4[0], vs_uniforms_vec4[1], vs_uniforms_vec4[2], vs_uniforms_vec4[3]);
\tmat4 view = mat4(vs_uniforms_vec4[4], vs_uniforms_vec4[5], vs_uniforms_vec4[6], vs_uniforms_vec4[7]);
\tmat4 projection = mat4(vs_uniforms_vec4[8], vs_uniforms_vec4[9], vs_uniforms_vec4[10], vs_uniforms_vec4[11]);
\tgl_Position = ((vec4(vs_v0.xyz, 1.0) * world) * view) * projection;
""" + POS_FIXUP + "}\n"

CM_PS = """uniform vec4 ps_uniforms_vec4[1];

void main()
{
\tgl_FragColor = ps_uniforms_vec4[0];
}
"""

CM_SHADERS = {"vs": (True, CM_VS, ["World", "View", "Projection"], []),
              "ps": (False, CM_PS, ["Colour"], [])}
CM_TECHNIQUES = [("CollisionModel", "vs", "ps", None, None)]


# Shaders/PointSprite
# The particle quad's UVs span 0..1; the atlas holds 5 x 5 frames (Particle3D.TEXTURE_ATLAS_PARTICLES_PER_AXIS) and
# TextureOffset is the chosen frame's top-left corner, so uv = TextureOffset + uv / 5. Blended non-premultiplied,
# with no culling (the quad is a billboard).
PS_PARAMS = [("DiffuseMap", "texture2D"), ("View", "float4x4"), ("Projection", "float4x4"), ("Opacity", "float"),
             ("TextureOffset", "float2"), ("World", "float4x4")]

PS_VS = """uniform vec4 vs_uniforms_vec4[13];
uniform vec4 posFixup;
attribute vec4 vs_v0;
attribute vec4 vs_v2;
varying vec4 vTexCoord0;

void main()
{
\tmat4 world = mat4(vs_uniforms_vec4[0], vs_uniforms_vec4[1], vs_uniforms_vec4[2], vs_uniforms_vec4[3]);
\tmat4 view = mat4(vs_uniforms_vec4[4], vs_uniforms_vec4[5], vs_uniforms_vec4[6], vs_uniforms_vec4[7]);
\tmat4 projection = mat4(vs_uniforms_vec4[8], vs_uniforms_vec4[9], vs_uniforms_vec4[10], vs_uniforms_vec4[11]);
\tgl_Position = ((vec4(vs_v0.xyz, 1.0) * world) * view) * projection;
\tvTexCoord0 = vec4(vs_uniforms_vec4[12].xy + vs_v2.xy * 0.2, 0.0, 0.0);
""" + POS_FIXUP + "}\n"

PS_PS = """uniform vec4 ps_uniforms_vec4[1];
uniform sampler2D ps_s0;
varying vec4 vTexCoord0;

void main()
{
\tvec4 colour = texture2D(ps_s0, vTexCoord0.xy);
\tgl_FragColor = vec4(colour.rgb, colour.a * ps_uniforms_vec4[0].x);
}
"""

PS_SHADERS = {"vs": (True, PS_VS, ["World", "View", "Projection", "TextureOffset"], []),
              "ps": (False, PS_PS, ["Opacity"], [("ps_s0", "DiffuseMap")])}
PS_TECHNIQUES = [("PointSprite", "vs", "ps", NON_PREMULTIPLIED, CULL_NONE)]


def main(root):
    blobs = {"Shaders/SkinnedRimLight": effect(SRL_PARAMS, SRL_SHADERS, SRL_TECHNIQUES),
             "Shaders/CollisionModel": effect(CM_PARAMS, CM_SHADERS, CM_TECHNIQUES),
             "Shaders/PointSprite": effect(PS_PARAMS, PS_SHADERS, PS_TECHNIQUES)}
    assert len({blob[6:10] for blob in blobs.values()}) == len(blobs), "cache keys must differ"
    for asset, blob in blobs.items():
        xnb.write(root, asset, effect_xnb(blob))


if __name__ == "__main__":
    main(sys.argv[1])
