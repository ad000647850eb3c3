"""Placeholder graphics for Avatar Rumble 2: every Texture2D, SpriteFont and Model the game loads, written as XNB files
(MonoGame 3.8.3 DesktopGL readers). Usage: make_graphics.py <OutDir>/Content

Textures are flat colours with labels so screens can be told apart; 3D textures are small palettes whose cells the
models' UVs pick. Models are boxes/quads/spheres sized like the collision volumes the code builds, all in the one
vertex layout (Position, Normal, TextureCoordinate0, BlendIndices0, BlendWeight0; stride 52) with a BasicEffect.
The four skinned fighters carry a SkinningData tag (skeleton, bind poses, one short clip per Player.AnimationType)."""
import math
import os
import random
import struct
import sys

sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
from xnb import varint, string, matrix, xnb, write  # noqa: E402
from PIL import Image, ImageChops, ImageDraw, ImageFont  # noqa: E402

ROOT = sys.argv[1]
FONTS = "/usr/share/fonts/truetype/dejavu/"
XNA = ", Microsoft.Xna.Framework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553"
MSCORLIB = ", mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"


def reader(name):
    return ("Microsoft.Xna.Framework.Content." + name, 0)


def font(size, bold=True):
    return ImageFont.truetype(FONTS + ("DejaVuSans-Bold.ttf" if bold else "DejaVuSans.ttf"), size)


# ======================================================================================================= textures
def texture_payload(img, premultiply=True):
    """Texture2DReader data: SurfaceFormat.Color, width, height, 1 level, level size, RGBA bytes."""
    img = img.convert("RGBA")
    if premultiply:  # SpriteBatch's default BlendState.AlphaBlend expects premultiplied colours
        r, g, b, a = img.split()
        img = Image.merge("RGBA", [ImageChops.multiply(c, a) for c in (r, g, b)] + [a])
    data = img.tobytes()
    return struct.pack("<iiiii", 0, img.width, img.height, 1, len(data)) + data


def save_texture(name, img, premultiply=True):
    write(ROOT, name, xnb([reader("Texture2DReader")], varint(1) + texture_payload(img, premultiply)))


def text(img, xy, s, size, ink="#ffffff", anchor="mm", bold=True, stroke=0, stroke_ink="#000000"):
    """Straight-alpha text composited onto img (multi-line strings are centred line by line)."""
    f = font(size, bold)
    lines = s.split("\n")
    step = int(size * 1.25)
    y0 = xy[1] - step * (len(lines) - 1) / 2
    for width, colour in ([(stroke, stroke_ink)] if stroke else []) + [(0, ink)]:
        mask = Image.new("L", img.size, 0)
        d = ImageDraw.Draw(mask)
        for i, line in enumerate(lines):
            d.text((xy[0], y0 + i * step), line, font=f, fill=255, anchor=anchor, stroke_width=width, stroke_fill=255)
        layer = Image.new("RGBA", img.size, colour)
        layer.putalpha(mask)
        img.alpha_composite(layer)


def page(size, bg, items=(), title=None, hint=None):
    """A labelled picture. items: (x, y, w, h, fill, outline, label, label size, label ink)."""
    img = Image.new("RGBA", size, bg)
    layer = Image.new("RGBA", size, (0, 0, 0, 0))  # panels are composited over the page, not punched into it
    d = ImageDraw.Draw(layer)
    for x, y, w, h, fill, outline, label, lsize, ink in items:
        if fill or outline:
            d.rectangle([x, y, x + w - 1, y + h - 1], fill=fill, outline=outline, width=4 if outline else 0)
    img.alpha_composite(layer)
    for x, y, w, h, fill, outline, label, lsize, ink in items:
        if label:
            text(img, (x + w / 2, y + h / 2), label, lsize, ink)
    if title:
        text(img, (size[0] / 2, size[1] * 0.12), title, size[1] // 10, "#ffffff", stroke=4, stroke_ink="#203040")
    if hint:
        text(img, (size[0] / 2, size[1] * 0.93), hint, size[1] // 30, "#ffffff", bold=False)
    return img


def R(x, y, w, h, fill=None, outline=None, label="", size=28, ink="#ffffff"):
    return (x, y, w, h, fill, outline, label, size, ink)


def palette(colours, cell=8):
    """4x4 grid of flat cells; models pick a cell with C(i)."""
    img = Image.new("RGBA", (cell * 4, cell * 4), "#808080")
    d = ImageDraw.Draw(img)
    for i, c in enumerate(colours):
        d.rectangle([(i % 4) * cell, (i // 4) * cell, (i % 4 + 1) * cell - 1, (i // 4 + 1) * cell - 1], fill=c)
    return img


def shade(colour, f):
    r, g, b = (int(colour[i:i + 2], 16) for i in (1, 3, 5))
    return "#%02x%02x%02x" % tuple(max(0, min(255, int(v * f))) for v in (r, g, b))


def strip_page(bg, title, hint, strip, extra=()):
    """640x400 texture for a 3D backdrop: a 640x360 page (UV PAGE) above 8 flat cells (UV S(i))."""
    img = page((640, 360), bg, extra, title, hint)
    out = Image.new("RGBA", (640, 400), "#808080")
    out.paste(img, (0, 0))
    d = ImageDraw.Draw(out)
    for i, c in enumerate(strip):
        d.rectangle([i * 80, 360, i * 80 + 79, 399], fill=c)
    return out


PLAYER_INK = ["#30c030", "#e04030", "#e0c020", "#3070e0"]
MENU = ["UNLOCK FULL GAME", "PLAY", "OPTIONS", "HOW TO PLAY", "CREDITS", "EXIT"]
ARENAS = [("voxel", "VOXEL BATTLEFIELD", "#6b8e3a"), ("space", "PLUCKY SPACE", "#1c2050"),
          ("guppy", "GUPPY GRASS", "#58b04a"), ("impossible", "IMPOSSIBLE GAME", "#3060ff"),
          ("grapple", "GRAPPLE MOUNTAIN", "#8a7a68"), ("manor", "BLEED MANOR", "#4a3a4a"),
          ("lava", "PLUCKY LAVA", "#c04010"), ("showdown", "FREQUENCY SHOWDOWN", "#502070")]
HOW_TO_PLAY = ("LEFT STICK: move (push hard to run), down: drop through a platform\n"
               "A: jump (press again in the air to double jump)\n"
               "X: attack (tilt the stick for tilts and aerials)\n"
               "Y: smash attack\n"
               "LB / RB or LT / RT: dodge\n"
               "D-PAD: taunt          START: pause (BACK while paused: quit)\n"
               "Knock your rivals past the edges of the arena!")
CREDITS = "AVATAR RUMBLE 2\n\nGame design, code and art by the original Avatar Rumble 2 team\n\n" \
          "Runs on MonoGame DesktopGL\nPlaceholder graphics generated at build time"

# Arena palettes: 0 ground, 1 ground side, 2 platform, 3 sky, 4 cloud, 5 hazard/accent, 6 deco, 7 extra
ARENA_PALETTES = {
    "Arenas/VoxelBattlefield/voxelUVs": ["#6b8e3a", "#5a4632", "#8fb4d9", "#9fd3f5", "#ffffff", "#e0b040", "#4f7a2a", "#c07040"],
    "Arenas/PluckySpace/spaceUVs": ["#7a7f8c", "#4a4e59", "#9aa7c7", "#0b0f2a", "#c0c8e0", "#d04040", "#5060a0", "#303848"],
    "Arenas/ImpossibleGame/impossibleUVs": ["#202020", "#505050", "#3060ff", "#4f86ff", "#ffffff", "#e8e8e8", "#a01020", "#ffd000"],
    "Arenas/GrappleMountain/mountainUVs_day": ["#8a7a68", "#5d5040", "#a89880", "#8ecdf5", "#ffffff", "#3a6ee8", "#4a8a40", "#101010"],
    "Arenas/GrappleMountain/mountainUVs_night": ["#5a5048", "#3d3430", "#706458", "#101838", "#6a7090", "#2a4eb8", "#2a5a30", "#ffffff"],
    "Arenas/BleedManor/manorUVs": ["#3a3030", "#2a2222", "#5a4a5a", "#1a1828", "#3a3a48", "#802020", "#4a3a4a", "#d0c060"],
    "Arenas/BleedManor/chopperUVs": ["#4a5a3a", "#202020", "#c0c0c0", "#ff8020", "#ffd040", "#a02010", "#606860", "#ffffff"],
    "Arenas/BleedManor/1_houseFG_heavyRain": ["#c8d8f0", "#a8b8d8"],
    "Arenas/PluckyLava/lavaUVs": ["#4a3028", "#2a1a14", "#6a4030", "#40100a", "#803020", "#ff5010", "#2a2020", "#ffa040"],
    "Arenas/FrequencyShowdown/showdownUVs": ["#303040", "#202028", "#505070", "#100820", "#ff40a0", "#40e0ff", "#8040ff", "#ffe040"],
    "Players/Avatar_Hammer/hammerUVs": ["#8a5a30", "#7a7a88", "#b0b0c0"],
    "Players/Avatar_Sword/swordUVs": ["#d8e0f0", "#c0a030", "#5a3a20"],
    "Players/Avatar_Ki/energyBallUVs": ["#60c0ff", "#c0f0ff"],
    "Debug/playerUV": ["#ffd040", "#ffe080", "#ff9020", "#40a0ff"],
    "Debug/grappleUVs": ["#60c060", "#80e080", "#ffffff", "#ff6080"],
    "Debug/whiteUVs": ["#e8e8e8", "#ffffff", "#b8b8c4", "#303030"],
    "Debug/wrynUVs": ["#8050c0", "#a070e0", "#603090", "#ffd040"],
}
for _f in (1, 2, 3):  # animated backdrop frames: the flowers (cell 5) and hills shift colour
    ARENA_PALETTES["Arenas/GuppyGrass/grassUVs_frame%d" % _f] = [
        "#58b04a", "#7a5230", "#ffffff", "#aee4ff", "#fdfdfd", ["#ff80c0", "#ffb040", "#c080ff"][_f - 1], "#3d8a35",
        shade("#84c85a", 0.95 + 0.05 * _f)]
for _f in (1, 2, 3, 4):
    ARENA_PALETTES["Arenas/GuppyGrass/kittyUVs_frame%d" % _f] = [shade("#f0a040", 0.9 + 0.05 * _f), "#d08030", "#202020", "#ffc0c0"]
    for _kind, _c in (("normal", "#ff8c2a"), ("magical", "#c070ff"), ("delicious", "#ff5c8a"), ("adventurous", "#40c0a0")):
        ARENA_PALETTES["Arenas/GuppyGrass/guppyUVs_%s_frame%d" % (_kind, _f)] = [shade(_c, 0.85 + 0.08 * _f), "#ffffff", "#202020", shade(_c, 0.6)]


def make_textures():
    for name, colours in ARENA_PALETTES.items():
        save_texture(name, palette(colours))
    save_texture("Common/fade", Image.new("RGBA", (4, 4), "#ffffff"))

    rnd = random.Random(2)
    sky = Image.new("RGBA", (256, 256), "#0b0f2a")
    for _ in range(220):
        x, y = rnd.randrange(256), rnd.randrange(256)
        sky.putpixel((x, y), (255, 255, rnd.randrange(160, 256), 255))
    save_texture("Arenas/PluckySpace/skybox", sky)

    atlas = Image.new("RGBA", (320, 320), (0, 0, 0, 0))  # 5x5 cells of 64px, soft discs (Particle3D uvFrameX/Y)
    tints = ["#ffffff", "#fff080", "#ffb040", "#ff6040", "#80d0ff"]
    for cy in range(5):
        for cx in range(5):
            colour = "#f0f0f0" if (cx, cy) == (4, 1) else tints[(cx + cy) % 5]
            disc = Image.new("L", (64, 64), 0)
            dd = ImageDraw.Draw(disc)
            for r in range(30, 0, -2):
                dd.ellipse([32 - r, 32 - r, 32 + r, 32 + r], fill=int(255 * min(1.0, (31 - r) / 14.0)))
            layer = Image.new("RGBA", (64, 64), colour)
            layer.putalpha(disc)
            atlas.paste(layer, (cx * 64, cy * 64))
    save_texture("Particles/particleLibrary", atlas, premultiply=False)  # Shaders/PointSprite blends non-premultiplied

    # --- splash logos (drawn on a white screen)
    for name, size, label, ink, lsize in (("logo_HO", (180, 280), "HO", "#e04040", 110),
                                          ("logo_HUM", (600, 280), "HUM", "#3050c0", 200),
                                          ("logo_GAMES", (420, 110), "GAMES", "#202020", 90)):
        img = Image.new("RGBA", size, (0, 0, 0, 0))
        text(img, (size[0] / 2, size[1] / 2), label, lsize, ink)
        save_texture("Menus/Splash/" + name, img)

    # --- full-screen pages and overlays (drawn at Vector2.Zero, so 1280x720)
    full = (1280, 720)
    clear = (0, 0, 0, 0)
    save_texture("Menus/Loading/loading", page(full, "#2c3e66", [R(244, 594, 808, 40, "#101828"),
                 R(240, 520, 800, 60, label="LOADING...", size=36)], "AVATAR RUMBLE 2"))
    # main menu: drawn with BlendState.NonPremultiplied
    save_texture("Menus/MainMenu/menu_main", page(full, "#35507a", [R(80, 120, 560, 200, label="AVATAR\nRUMBLE 2",
                 size=80, ink="#ffd040")]), premultiply=False)
    save_texture("Menus/MainMenu/mainMenu_menu", page(full, clear, [R(673, 370, 570, 290, "#000000a0")] + [
                 R(713, 321 + i * 54, 490, 54, label=MENU[i], size=30) for i in range(1, 6)]), premultiply=False)
    save_texture("Menus/MainMenu/menu_main_elements", page((1152, 352), clear, [
        R(617, 15 + i * 54, 530, 54, "#ffd040", "#ffffff", MENU[i], 30, "#202020") for i in range(6)] + [
        R(77, 66, 530, 54, "#000000a0", label=MENU[0], size=30),
        R(16, 130, 600, 210, "#802020", "#ffffff", "PURCHASE FAILED\nSign in to Xbox LIVE\nto buy the full game", 30)]),
        premultiply=False)
    scroll = Image.new("RGBA", (512, 512), (255, 255, 255, 0))
    ds = ImageDraw.Draw(scroll)
    for i in range(4):
        for j in range(4):
            ds.ellipse([i * 128 + 24, j * 128 + 24, i * 128 + 104, j * 128 + 104], outline="#ffffff", width=10)
    save_texture("Menus/MainMenu/scrollingBG", scroll, premultiply=False)

    cs = [R(120, 60, 1040, 190, "#ffffffd0", "#203040"), R(0, 0, 1280, 56, label="CHARACTER SELECT", size=36)]
    cs += [R(450, 70 + 44 * i, 150, 44, label=s, size=24, ink="#203040") for i, s in
           enumerate(("LIVES", "HEALTH", "GRAVITY", "HAZARDS"))]
    cs += [R(387 + 132 * i, 262, 110, 146, c, "#ffffff", s, 22) for i, (s, c) in
           enumerate((("KI", "#4060c0c0"), ("SWORD", "#40a060c0"), ("HAMMER", "#a06040c0"), ("FISTS", "#a04080c0")))]
    for p in range(4):  # row cursors (120p, 480, 120, 50) and character cursors (120p, 530, 120, 190)
        cs += [R(120 * p + 32, 485, 56, 40, PLAYER_INK[p], "#ffffff", "P%d" % (p + 1), 22),
               R(120 * p + 2, 532, 116, 186, None, PLAYER_INK[p]),
               R(120 * p + (8 if p % 2 == 0 else 64), 540 if p < 2 else 668, 48, 40, PLAYER_INK[p], None, "P%d" % (p + 1), 22)]
    cs.append(R(480, 540, 281, 180, "#402060", "#ffffff", "FULL GAME ONLY\nOptions are locked\nin trial mode", 24))
    save_texture("Menus/CharacterSelect/menu_charSelect_2D", page(full, clear, cs))
    save_texture("Menus/CharacterSelect/menu_charSelect", strip_page(
        "#5a7ab0", None, "A: join   B: leave   X: random avatar   START: choose arena", ["#c0c8d8", "#8090b0"]))
    save_texture("Menus/MatchOver/menu_charSelect", strip_page("#6a5a9a", None, None, PLAYER_INK + ["#d0c8e0"]))
    save_texture("Menus/MatchOver/menu_matchOver", page(full, clear, [
        R(0, 20, 1280, 100, "#00000080", label="MATCH OVER", size=64), R(0, 625, 1280, 60, "#000000a0")]))
    save_texture("Menus/LevelSelect/menu_levelSelect", strip_page(
        "#304870", "SELECT ARENA", "LEFT / RIGHT: choose     A: fight     B: back", ["#d0a040", "#a07020"]))
    for key, label, colour in ARENAS:
        save_texture("Menus/LevelSelect/levSel_" + key, page((320, 180), colour, [
            R(0, 0, 320, 180, None, "#ffffff", label.replace(" ", "\n", 1), 30)]))
    save_texture("Menus/LevelSelect/levSel_notInTrial", page((320, 180), "#601818", [
        R(0, 0, 320, 180, None, "#ffffff", "NOT AVAILABLE\nIN TRIAL", 30)]))
    save_texture("Menus/Paused/paused_menu", page(full, clear, [
        R(0, 290, 1280, 140, "#000000a0", label="PAUSED", size=72),
        R(0, 440, 1280, 40, label="START: resume      BACK: quit to character select", size=24)]))
    for name, label, ink in (("Menus/GetReady/miniState_ko", "K.O.!", "#ffd040"),
                             ("Menus/GetReady/miniState_getReady", "GET READY!", "#ffffff")):
        img = Image.new("RGBA", full, clear)
        text(img, (640, 330), label, 150, ink, stroke=8, stroke_ink="#202040")
        save_texture(name, img)
    save_texture("Menus/Options/menu_options", page(full, "#3a5f4a", [R(240, 180, 800, 380, "#00000050", "#ffffff")],
                 "OPTIONS", "B / BACK: return to the main menu"))
    save_texture("Menus/HowToPlay/menu_howToPlay", page(full, "#5a4a7a", [
        R(60, 160, 1160, 460, "#00000050", "#ffffff", HOW_TO_PLAY, 26)], "HOW TO PLAY", "B / BACK: return"))
    save_texture("Menus/Credits/menu_credits", page(full, "#7a4a4a", [
        R(140, 160, 1000, 460, "#00000050", "#ffffff", CREDITS, 30)], "CREDITS", "B / BACK: return"))

    # --- HUD (drawn at the icon's corner, 96x96 icon + 160x24 health bar at +72,+68) and player icons (96px cells)
    save_texture("Players/HUD", page((240, 96), clear, [R(0, 0, 96, 96, None, "#ffffff"),
                                                        R(68, 64, 168, 32, "#202020c0", "#ffffff")]))
    icons = [R(0, 96 * p, 96, 96, PLAYER_INK[p], None, "P%d" % (p + 1), 34) for p in range(4)]
    icons += [R(96 * x, 0, 96, 96, c, None, s, 20) for x, s, c in
              ((1, "GRAPPLE", "#40a040"), (2, "PLUCKY", "#e0b020"), (3, "WHITE", "#a0a0a8"), (4, "WRYN", "#8050c0"))]
    save_texture("Players/playerIcons", page((480, 384), clear, icons))


# ======================================================================================================= fonts
FONT_SPECS = {"Common/font": (14, False), "Fonts/HUDFont": (24, True), "Fonts/MenuFont": (28, True),
              "Fonts/MatchOverFont": (36, True)}


def make_font(name, size, bold):
    f = font(size, bold)
    ascent, descent = f.getmetrics()
    chars = [chr(c) for c in range(32, 127)]
    boxes = []
    for c in chars:
        l, t, r, b = f.getbbox(c)
        boxes.append((l, t, max(r - l, 1), max(b - t, 1), int(round(f.getlength(c)))))
    width, x, y, row = 256 if size < 20 else 512, 1, 1, 0
    places = []
    for l, t, w, h, adv in boxes:
        if x + w + 1 > width:
            x, y, row = 1, y + row + 2, 0
        places.append((x, y))
        x, row = x + w + 2, max(row, h)
    height = y + row + 2
    mask = Image.new("L", (width, height), 0)
    d = ImageDraw.Draw(mask)
    for c, (l, t, w, h, adv), (px, py) in zip(chars, boxes, places):
        if c != " ":
            d.text((px - l, py - t), c, font=f, fill=255)
    sheet = Image.merge("RGBA", [mask] * 4)  # premultiplied white
    rects = lambda rs: varint(3) + struct.pack("<i", len(rs)) + b"".join(struct.pack("<4i", *r) for r in rs)
    body = (varint(1) + varint(2) + texture_payload(sheet, premultiply=False)
            + rects([(px, py, w, h) for (l, t, w, h, adv), (px, py) in zip(boxes, places)])
            + rects([(l, t, w, h) for l, t, w, h, adv in boxes])
            + varint(5) + struct.pack("<i", len(chars)) + "".join(chars).encode("ascii")
            + struct.pack("<if", ascent + descent, 0.0)
            + varint(7) + struct.pack("<i", len(chars)) + b"".join(struct.pack("<3f", 0, adv, 0) for *_, adv in boxes)
            + b"\x01" + b"?")
    readers = [reader("SpriteFontReader"), reader("Texture2DReader"),
               reader("ListReader`1[[Microsoft.Xna.Framework.Rectangle%s]]" % XNA), reader("RectangleReader"),
               reader("ListReader`1[[System.Char%s]]" % MSCORLIB), reader("CharReader"),
               reader("ListReader`1[[Microsoft.Xna.Framework.Vector3%s]]" % XNA), reader("Vector3Reader")]
    write(ROOT, name, xnb(readers, body))


# ======================================================================================================= geometry
def sub(a, b): return [a[i] - b[i] for i in range(3)]
def cross(a, b): return [a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0]]
def dot(a, b): return sum(a[i] * b[i] for i in range(3))
def norm(a): n = math.sqrt(dot(a, a)) or 1.0; return [v / n for v in a]  # noqa: E702


class Mesh:
    def __init__(self):
        self.verts, self.idx = [], []

    def tri(self, a, b, c, n):
        """Clockwise seen from the normal's side: XNA's front face under the default CullCounterClockwiseFace."""
        pa, pb, pc = (self.verts[i][0] for i in (a, b, c))
        self.idx += [a, b, c] if dot(cross(sub(pb, pa), sub(pc, pa)), n) < 0 else [a, c, b]

    def quad(self, c, u, v, uv, sides="out", bone=0):
        """Rectangle c +- u +- v; texture left->right along u, top->bottom along -v; sides out/in/both."""
        n = norm(cross(u, v))
        u0, v0, u1, v1 = uv
        corners = [([c[i] - u[i] - v[i] for i in range(3)], (u0, v1)), ([c[i] + u[i] - v[i] for i in range(3)], (u1, v1)),
                   ([c[i] + u[i] + v[i] for i in range(3)], (u1, v0)), ([c[i] - u[i] + v[i] for i in range(3)], (u0, v0))]
        for s in {"out": (1,), "in": (-1,), "both": (1, -1)}[sides]:
            k = len(self.verts)
            ns = [s * x for x in n]
            self.verts += [(p, ns, t, bone) for p, t in corners]
            self.tri(k, k + 1, k + 2, ns)
            self.tri(k, k + 2, k + 3, ns)

    def box(self, c, s, uv, sides="out", bone=0):
        hx, hy, hz = s[0] / 2, s[1] / 2, s[2] / 2
        for off, u, v in (((0, 0, hz), (hx, 0, 0), (0, hy, 0)), ((0, 0, -hz), (-hx, 0, 0), (0, hy, 0)),
                          ((hx, 0, 0), (0, 0, -hz), (0, hy, 0)), ((-hx, 0, 0), (0, 0, hz), (0, hy, 0)),
                          ((0, hy, 0), (hx, 0, 0), (0, 0, -hz)), ((0, -hy, 0), (hx, 0, 0), (0, 0, hz))):
            self.quad([c[i] + off[i] for i in range(3)], u, v, uv, sides, bone)

    def sphere(self, c, r, uv, rings=8, segs=12):
        u0, v0, u1, v1 = uv
        k = len(self.verts)
        for i in range(rings + 1):
            for j in range(segs + 1):
                th, ph = math.pi * i / rings, 2 * math.pi * j / segs
                n = [math.sin(th) * math.cos(ph), math.cos(th), math.sin(th) * math.sin(ph)]
                self.verts.append(([c[a] + r * n[a] for a in range(3)], n, (u0 + (u1 - u0) * j / segs, v0 + (v1 - v0) * i / rings), 0))
        for i in range(rings):
            for j in range(segs):
                a, b = k + i * (segs + 1) + j, k + (i + 1) * (segs + 1) + j
                for t in ((a, b, b + 1), (a, b + 1, a + 1)):
                    if len({tuple(self.verts[x][0]) for x in t}) == 3:
                        self.tri(*t, norm([sum(self.verts[x][1][q] for x in t) for q in range(3)]))


def C(i, cells=4):
    """UV rectangle inside palette cell i (inset so filtering stays in the cell)."""
    x, y = i % cells, i // cells
    return ((x + 0.25) / cells, (y + 0.25) / cells, (x + 0.75) / cells, (y + 0.75) / cells)


FULL, PAGE = (0.0, 0.0, 1.0, 1.0), (0.0, 0.0, 1.0, 0.9)
def S(i): return ((i * 80 + 10) / 640, 370 / 400, (i * 80 + 70) / 640, 390 / 400)  # strip cell i of strip_page


def B(cx, cy, cz, sx, sy, sz, uv=C(0)): return ("box", (cx, cy, cz), (sx, sy, sz), uv)
def Q(cx, cy, cz, w, h, uv=FULL): return ("quad", (cx, cy, cz), (w / 2, 0, 0), (0, h / 2, 0), uv)  # XY, both faces
def H(cx, cy, cz, w, d, uv=C(0)): return ("quad", (cx, cy, cz), (w / 2, 0, 0), (0, 0, -d / 2), uv)  # XZ, both faces
def SPH(r, uv=C(0), c=(0, 0, 0)): return ("sphere", c, r, uv)
def SKY(uv=C(3), size=2400): return ("sky", (0, 0, 0), (size, size, size), uv)


def ground(cx, cy, w, h, depth=30): return [B(cx, cy - 20, 0, w, h + 40, depth, C(0))]  # solid volume, drawn deeper
def ledge(cx, cy, w): return [B(cx, cy - 1, 0, w, 2, 14, C(2))]  # semi-solid platform, its top at cy
def clouds(xs, y, z, w=40, uv=C(4)): return [B(x, y + 6 * math.sin(x), z, w, 8, 12, uv) for x in xs]
def ring(n, radius, w, hs, uv):  # boxes standing around the arena (rotated about Y by the code)
    return [B(radius * math.cos(2 * math.pi * i / n), hs[i % len(hs)] / 2 - 20, radius * math.sin(2 * math.pi * i / n),
              w, hs[i % len(hs)], w, uv) for i in range(n)]


_rnd = random.Random(7)
RAIN = [Q(x + _rnd.uniform(0, 50), y + _rnd.uniform(0, 50), 8, 0.35, 9, C(0)) for x in range(-300, 300, 50)
        for y in range(-100, 250, 50) for _ in range(4)]

MODELS = {
    "Common/cube": [B(0, 0, 0, 1, 1, 1, FULL)],
    "Common/plane": [Q(0, 0, 0, 1, 1)],
    "Common/sphere": [SPH(1, FULL)],
    "Debug/debug_edgeIndicator": [B(0, 0, 0, 4, 4, 4, FULL)],
    "Particles/model_pointSprite": [Q(0, 0, 0, 1, 1)],  # UVs 0..1: Shaders/PointSprite maps them into the 5x5 atlas frame
    "Players/Avatar_Ki/prop_energyBall": [SPH(1)],
    "Players/Avatar_Sword/prop_sword": [B(0, 4.5, 0, 0.5, 7, 1, C(0)), B(0, 0.9, 0, 0.6, 0.4, 2.4, C(1)), B(0, 0, 0, 0.4, 1.6, 0.4, C(2))],
    "Players/Avatar_Hammer/prop_hammer": [B(0, 3, 0, 0.5, 8, 0.5, C(0)), B(0, 7.5, 0, 2.4, 2.4, 4, C(1))],
    # --- menus (cameras at z=100 / z=70, 45 degree field of view)
    "Menus/CharacterSelect/charSelect_main": [Q(0, 0, -2, 156, 88, PAGE)] + [B(x, -27, 15, 20, 4, 10, S(0)) for x in (-39, -13, 13, 39)],
    "Menus/MatchOver/matchOver_bg": [Q(0, 0, -2, 156, 88, PAGE)],
    "Menus/MatchOver/matchOver_playerOne": [B(0, -20, 0, 20, 40, 10, S(0))],
    "Menus/MatchOver/matchOver_playerTwo": [B(0, -20, 0, 20, 40, 10, S(1))],
    "Menus/MatchOver/matchOver_playerThree": [B(0, -20, 0, 20, 40, 10, S(2))],
    "Menus/MatchOver/matchOver_playerFour": [B(0, -20, 0, 20, 40, 10, S(3))],
    "Menus/LevelSelect/stageSelect_main": [Q(0, 0, -5, 112, 64, PAGE)],
    "Menus/LevelSelect/stageSelect_levelPreview": [Q(14, 2, 0, 48, 27)],
    "Menus/LevelSelect/stageSelect_notInTrial": [Q(14, 2, 0.5, 48, 27)],
    "Menus/LevelSelect/stageSelect_levelWheel": [B(0, 0, 0, 16, 5, 16, S(0)), B(0, 0, 0, 17, 2, 17, S(1))],
    "Menus/LevelSelect/stageSelect_gameBox": [B(0, 0, 0, 12, 15, 2, FULL)],
    # --- arenas (models drawn at the origin, shaped like the blocking volumes of populateLevel)
    "Arenas/VoxelBattlefield/voxelBattlefield_arena": ground(0, -5, 120, 10) + ledge(0, 35, 28) + ledge(-34, 16, 28) + ledge(34, 16, 28),
    "Arenas/VoxelBattlefield/voxelBattlefield_clouds": clouds((-120, -60, 10, 70, 130), 80, -150),
    "Arenas/VoxelBattlefield/voxelBattlefield_skybox": [SKY()],
    "Arenas/PluckySpace/pluckySpace_arena": ground(0, -5, 90, 10) + [B(-60, -2.5, 0, 30, 15, 30, C(1)), B(60, -2.5, 0, 30, 15, 30, C(1))] + ledge(0, 20, 45),
    "Arenas/PluckySpace/pluckySpace_cannons": [B(x, y, -130, 10, 10, 20, C(7)) for x, y in ((-33.5, 13.5), (0, 36), (34, 13.5))],
    "Arenas/PluckySpace/pluckySpace_skybox": [SKY(FULL)],
    "Arenas/PluckySpace/pluckySpace_spikedBall": [SPH(1, C(5))] + [B(0, 0, 0, a, b, c, C(7)) for a, b, c in ((2.6, .3, .3), (.3, 2.6, .3), (.3, .3, 2.6))],
    "Arenas/PluckyLava/pluckyLava_mainArena": ground(-55, -4, 36, 32) + ground(0, -10, 36, 20) + ground(55, 2, 36, 44),
    "Arenas/PluckyLava/pluckyLava_decoSpikes": [B(x, 10 + (x % 3) * 6, -60, 6, 50, 6, C(6)) for x in range(-150, 151, 25)],
    "Arenas/PluckyLava/pluckyLava_lavaPlane": [H(0, 0, 0, 400, 400, C(5))],
    "Arenas/PluckyLava/pluckyLava_skyBox": [SKY()],
    "Arenas/ImpossibleGame/impossibleGame_arena": ground(0, -5, 400, 10),
    "Arenas/ImpossibleGame/impossibleGame_skybox": [SKY()],
    "Arenas/ImpossibleGame/impossibleGame_spike_6x6": [B(0, 0, 0, 3, 6, 6, C(5)), B(0, 2, 0, 1.5, 4, 6, C(4))],
    "Arenas/ImpossibleGame/impossibleGame_hazard_1x1": [B(0, 0, 0, 1, 1, 1, C(6))],
    "Arenas/ImpossibleGame/impossibleGame_block_6x6": [B(0, 0, 0, 6, 6, 6, C(1)), B(0, 0, 0, 5, 5, 6.2, C(0))],
    "Arenas/GrappleMountain/grappleMountain_arena": ground(20, -5, 40, 10) + ground(-20, 0, 40, 20) + [B(0, 20, -80, 160, 90, 20, C(6))],
    "Arenas/GrappleMountain/grappleMountain_blueBlock": [B(0, 0, 0, 20, 10, 20, C(5))],
    "Arenas/GrappleMountain/grappleMountain_blockEyes": [B(x, 1, 10.2, 2, 3, 0.6, C(7)) for x in (-4, 4)],
    "Arenas/GrappleMountain/grappleMountain_clouds": clouds((-150, -80, -10, 60, 130), 90, -180, 50),
    "Arenas/GrappleMountain/grappleMountain_skybox": [SKY()],
    "Arenas/BleedManor/bleedManor_arena": ground(0, -5, 400, 10) + [B(0, 35, -70, 90, 80, 20, C(6)), B(0, 85, -70, 60, 20, 16, C(2))]
    + [B(x, 40, -59, 10, 14, 1, C(7)) for x in (-25, 0, 25)],
    "Arenas/BleedManor/bleedManor_skybox": [SKY()],
    "Arenas/BleedManor/bleedManor_rain": RAIN,
    "Arenas/BleedManor/bleedManor_cloudsB": clouds(range(-375, 376, 75), 95, -200, 55),
    "Arenas/BleedManor/bleedManor_cloudsM": clouds(range(-375, 376, 75), 80, -150, 45),
    "Arenas/BleedManor/bleedManor_cloudsF": clouds(range(-375, 376, 75), 70, -110, 35),
    "Arenas/BleedManor/bleedManor_chopper": [B(0, 0, 0, 24, 10, 10, C(0)), B(-20, 2, 0, 20, 3, 3, C(0)), B(0, 6, 0, 40, 1, 4, C(1)),
                                             B(0, -6, 0, 18, 1, 8, C(6))],
    "Arenas/BleedManor/bleedManor_missile": [B(0, y, 0, 6, 1.6, 1.6, C(2)) for y in (-8, 0, 8)] + [B(3.5, y, 0, 1, 1, 1, C(5)) for y in (-8, 0, 8)],
    "Arenas/BleedManor/bleedManor_explosion": [SPH(1, C(3))],
    "Arenas/GuppyGrass/guppyGrass_arena": ground(0, -5, 400, 10) + [B(0, -5, -90, 500, 60, 20, C(7)), Q(0, 60, -200, 900, 400, C(3))],
    "Arenas/GuppyGrass/guppyGrass_decos": [B(x, 2, -10 - (x % 7), 1, 4, 1, C(6)) for x in range(-140, 141, 12)]
    + [B(x, 4.5, -10 - (x % 7), 2.4, 2.4, 1, C(5)) for x in range(-140, 141, 12)],
    "Arenas/GuppyGrass/guppyGrass_cloudL": [B(-32, 23, 0, 28, 3, 10, C(4))],
    "Arenas/GuppyGrass/guppyGrass_cloudR": [B(35, 15, 0, 28, 3, 10, C(4))],
    "Arenas/GuppyGrass/guppyGrass_guppy": [B(5, 0, 0, 14, 11, 6, C(0)), B(-4, 0, 0, 4, 8, 2, C(3)), B(9, 2, 3.2, 2, 2, 0.5, C(1))],
    "Arenas/GuppyGrass/guppyGrass_kitty": [B(0, 0, 0, 10, 8, 4, C(0)), B(-3, 5, 0, 2, 2, 2, C(1)), B(3, 5, 0, 2, 2, 2, C(1)),
                                           B(3, 1, 2.2, 1.2, 1.2, 0.4, C(2))],
    "Arenas/FrequencyShowdown/frequencyShowdown_arena": ground(0, -5, 120, 10) + [B(x, 15, -5, 12, 30, 12, C(2)) for x in (-70, 70)],
    "Arenas/FrequencyShowdown/frequencyShowdown_skybox": [SKY()],
    "Arenas/FrequencyShowdown/frequencyShowdown_outside1": ring(16, 260, 24, (60, 110, 80, 140), C(4)),
    "Arenas/FrequencyShowdown/frequencyShowdown_outside2": ring(24, 380, 30, (150, 90, 200, 120, 170), C(5)),
}
# ======================================================================================================= skinned fighters
ANIMATIONS = ["Idle", "Walk", "Run", "Jump", "MidAir", "PreFall", "Fall", "FallHelpless", "Land", "Hurt1", "Hurt2",
              "Flying", "Tumble", "Attack_Jab", "Attack_Jab2", "Attack_Jab3", "Attack_Dash", "Attack_FTilt",
              "Attack_FSmash", "Attack_UTilt", "Attack_USmash", "Attack_DTilt", "Attack_DSmash", "Attack_NAir",
              "Attack_FAir", "Attack_UAir", "Attack_DAir", "Attack_BAir", "GroundDodge", "AirDodge", "Bored", "Taunt",
              "Victory", "Defeat"]  # Player.AnimationType, in order

# (name, parent, head, tail, thickness y/z or None, swing factor): model units, feet at the origin, facing -Z,
# each bone's local X axis runs head -> tail (the collision spheres' offsets are along it).
HUMANOID = [
    ("Root", None, (0, 0, 0), (0, 1, 0), None, 0),
    ("BackLower", "Root", (0, 50, 0), (0, 66, 0), (26, 18), 0),
    ("BackUpper", "BackLower", (0, 66, 0), (0, 92, 0), (30, 20), 0.15),
    ("Head", "BackUpper", (0, 94, 0), (0, 140, 0), (40, 38), 0.1),
    ("ShoulderLeft", "BackUpper", (-18, 90, 0), (-22, 68, 0), (8, 8), 1),
    ("ElbowLeft", "ShoulderLeft", (-22, 68, 0), (-24, 42, 0), (7, 7), 0.5),
    ("ShoulderRight", "BackUpper", (18, 90, 0), (22, 68, 0), (8, 8), -1),
    ("ElbowRight", "ShoulderRight", (22, 68, 0), (24, 42, 0), (7, 7), -0.5),
    ("HipLeft", "Root", (-9, 50, 0), (-10, 27, 0), (11, 11), -0.8),
    ("KneeLeft", "HipLeft", (-10, 27, 0), (-10, 3, 0), (9, 9), -0.4),
    ("AnkleLeft", "KneeLeft", (-10, 3, 0), (-10, 3, -12), (6, 8), 0),
    ("HipRight", "Root", (9, 50, 0), (10, 27, 0), (11, 11), 0.8),
    ("KneeRight", "HipRight", (10, 27, 0), (10, 3, 0), (9, 9), 0.4),
    ("AnkleRight", "KneeRight", (10, 3, 0), (10, 3, -12), (6, 8), 0),
]
PLUCKY = HUMANOID + [("Backpack", "BackUpper", (0, 80, 10), (0, 80, 24), (20, 20), 0)]
GRAPPLE = [("Root", None, (0, 0, 0), (0, 1, 0), None, 0),
           ("BodyBase", "Root", (0, 0, 0), (0, 45, 0), (48, 44), 0),
           ("BodyTop", "BodyBase", (0, 45, 0), (0, 70, 0), (38, 34), 0.3),
           ("EyeLeft", "BodyTop", (-10, 66, -10), (-10, 84, -10), (12, 12), 0.25),
           ("EyeRight", "BodyTop", (10, 66, -10), (10, 84, -10), (12, 12), -0.25),
           ("Tongue1", "BodyTop", (0, 52, -16), (0, 52, -22), (6, 3), 0.3)] + [
          ("Tongue%d" % k, "Tongue%d" % (k - 1), (0, 52, -22 - 6 * (k - 2)), (0, 52, -28 - 6 * (k - 2)), (6, 3), 0.3 * (-1) ** k)
          for k in range(2, 8)]
FIGHTERS = {"Debug/Plucky": (PLUCKY, 0.87), "Debug/White": (HUMANOID, 1.07), "Debug/Wryn": (HUMANOID, 1.07),
            "Debug/GrappleBoy": (GRAPPLE, 1.0)}


def bone_cell(name):
    """Palette cell of the fighter textures: 0 body, 1 head, 2 limbs, 3 eyes/backpack/tongue."""
    if name in ("Head", "BodyTop"):
        return 1
    if name.startswith(("Eye", "Backpack", "Tongue")):
        return 3
    return 2 if name.startswith(("Shoulder", "Elbow", "Hip", "Knee", "Ankle")) else 0


def mmul(a, b):
    return [sum(a[r * 4 + k] * b[k * 4 + c] for k in range(4)) for r in range(4) for c in range(4)]


def rigid_inverse(m):
    rt = [m[c * 4 + r] for r in range(3) for c in range(3)]  # transpose of the 3x3 rows
    t = m[12:15]
    it = [-sum(t[k] * rt[k * 3 + c] for k in range(3)) for c in range(3)]
    return rt[0:3] + [0] + rt[3:6] + [0] + rt[6:9] + [0] + it + [1]


def rot_y(a):
    c, s = math.cos(a), math.sin(a)
    return [c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1]  # Matrix.CreateRotationY


def skinned(bones, scale, m):
    """Adds the bone boxes to mesh m; returns the SkinningData tag payload."""
    names = [b[0] for b in bones]
    absolute, local, parents = [], [], []
    for name, parent, head, tail, thick, swing in bones:
        head, tail = [v * scale for v in head], [v * scale for v in tail]
        x = norm(sub(tail, head))
        ref = [0, 1, 0] if abs(x[2]) > 0.9 else [0, 0, 1]
        y = norm(cross(ref, x))
        z = cross(x, y)
        a = x + [0] + y + [0] + z + [0] + head + [1]
        p = names.index(parent) if parent else -1
        absolute.append(a)
        local.append(mmul(a, rigid_inverse(absolute[p])) if p >= 0 else a)
        parents.append(p)
        if thick:
            length = math.sqrt(dot(sub(tail, head), sub(tail, head)))
            sub_mesh = Mesh()
            sub_mesh.box((length / 2, 0, 0), (length, thick[0] * scale, thick[1] * scale), C(bone_cell(name)))
            k = len(m.verts)
            for pos, n, uv, _ in sub_mesh.verts:
                wp = [sum([pos[0], pos[1], pos[2], 1][r] * a[r * 4 + c] for r in range(4)) for c in range(3)]
                wn = [sum(n[r] * a[r * 4 + c] for r in range(3)) for c in range(3)]
                m.verts.append((wp, wn, uv, len(absolute) - 1))
            m.idx += [k + i for i in sub_mesh.idx]
    out = struct.pack("<i", len(ANIMATIONS))
    for clip in ANIMATIONS:
        duration = 1.0 if clip in ("Idle", "Bored") else 0.5
        amp = math.radians(6 if clip == "Idle" else 25 if clip == "Walk" else 40 if clip == "Run" else
                           55 if clip.startswith("Attack") or clip in ("Taunt", "Victory") else 18)
        keys = b""
        count = 0
        for step in range(8):
            t = duration * step / 8
            for b, bone in enumerate(bones):
                if bone[5]:
                    keys += struct.pack("<iq", b, int(t * 1e7)) + matrix(mmul(rot_y(amp * bone[5] * math.sin(2 * math.pi * step / 8)), local[b]))
                    count += 1
        out += string(clip) + struct.pack("<qi", int(duration * 1e7), count) + keys
    out += struct.pack("<i", len(bones)) + b"".join(matrix(l) for l in local)
    out += b"".join(matrix(rigid_inverse(a)) for a in absolute)
    out += struct.pack("<%di" % len(bones), *parents)
    out += struct.pack("<i", len(bones)) + b"".join(string(n) + struct.pack("<i", i) for i, n in enumerate(names))
    return out


# ======================================================================================================= model XNB
VERTEX_DECLARATION = struct.pack("<ii", 52, 5) + b"".join(struct.pack("<4i", *e) for e in (
    (0, 2, 0, 0), (12, 2, 3, 0), (24, 1, 2, 0), (32, 5, 6, 0), (36, 3, 7, 0)))  # (offset, VertexElementFormat, usage, index)
MODEL_READERS = [reader("ModelReader"), reader("StringReader"), reader("VertexDeclarationReader"),
                 reader("VertexBufferReader"), reader("IndexBufferReader"), reader("BasicEffectReader"),
                 ("SkinnedModel.SkinningDataReader, AvatarRumble2", 0)]


def build(parts):
    m = Mesh()
    for kind, c, a, b, *rest in [p + (None,) * (5 - len(p)) for p in parts]:
        if kind == "box":
            m.box(c, a, b)
        elif kind == "sky":
            m.box(c, a, b, sides="in")
        elif kind == "quad":
            m.quad(c, a, b, rest[0], sides="both")
        else:
            m.sphere(c, a, b)
    return m


def save_model(name, m, tag=None):
    assert len(m.verts) < 65536
    lo = [min(v[0][i] for v in m.verts) for i in range(3)]
    hi = [max(v[0][i] for v in m.verts) for i in range(3)]
    centre = [(lo[i] + hi[i]) / 2 for i in range(3)]
    radius = max(math.sqrt(dot(sub(v[0], centre), sub(v[0], centre))) for v in m.verts)
    label = varint(2) + string(name.split("/")[-1])
    body = (varint(1) + struct.pack("<I", 1) + label + matrix() + b"\x00" + struct.pack("<I", 0)  # one bone, no parent
            + struct.pack("<i", 1) + label + b"\x01" + struct.pack("<4f", *centre, radius) + varint(0)  # one mesh
            + struct.pack("<i4i", 1, 0, len(m.verts), 0, len(m.idx) // 3) + varint(0) + varint(1) + varint(2) + varint(3)
            + b"\x01" + (varint(7) + tag if tag else varint(0)))  # root bone, model tag
    vertices = b"".join(struct.pack("<8f4B4f", *p, *n, *uv, bone, 0, 0, 0, 1, 0, 0, 0) for p, n, uv, bone in m.verts)
    shared = [varint(4) + VERTEX_DECLARATION + struct.pack("<I", len(m.verts)) + vertices,
              varint(5) + b"\x01" + struct.pack("<i", 2 * len(m.idx)) + struct.pack("<%dH" % len(m.idx), *m.idx),
              varint(6) + string("") + struct.pack("<9f2f", 1, 1, 1, 0, 0, 0, 0, 0, 0, 16, 1) + b"\x00"]
    write(ROOT, name, xnb(MODEL_READERS if tag else MODEL_READERS[:6], body, shared))


def main():
    make_textures()
    for name, (size, bold) in FONT_SPECS.items():
        make_font(name, size, bold)
    for name, parts in MODELS.items():
        save_model(name, build(parts))
    for name, (bones, scale) in FIGHTERS.items():
        m = Mesh()
        tag = skinned(bones, scale, m)
        save_model(name, m, tag)


main()
