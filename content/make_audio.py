"""Writes the placeholder XACT audio that MIRIZOAudioEngine opens, as MonoGame 3.8.3's XACT classes read it:
Content/Audio/RumbleII.xgs (global settings: categories Global, Default, Music; no variables, RPC curves or DSP),
Content/Audio/Wave Bank.xwb (one in-memory bank "Wave Bank" holding one short silent 16-bit mono PCM wave) and
Content/Audio/Sound Bank.xsb (one simple cue per name the game plays, each on a silent sound from that wave).
Music cues play a looping sound in category "Music", which allows one instance, so starting a track replaces the
one playing (PlayMusic never stops the old cue); the other cues play the wave once in category "Default".
Usage: python3 make_audio.py <OutDir>/Content"""
import os
import struct
import sys

MUSIC_CUES = ["Music_Silence", "Music_Menu", "Music_Frequency", "Music_Impossible", "Music_Lava", "Music_Space",
              "Music_Grapple_Day", "Music_Grapple_Night", "Music_Guppy", "Music_Bleed", "Music_Grave"]
SFX_CUES = ["dummySound", "menu_OK", "menu_BACK", "menu_MOVE_HI", "menu_MOVE_MED", "menu_MOVE_LOW", "menu_MATCHOVER",
            "swoosh_hi", "swoosh_med", "swoosh_low", "swoosh_veryLow", "swwosh_ultraLow", "impact_1", "impact_2",
            "impact_3", "impact_2low", "die_1", "noise_5", "energyBlast", "energyBlast_2", "energyBlast_3",
            "energyBlast_4", "arena_guppy_pop", "arena_guppy_pop2", "arena_guppy_warning", "arena_guppy_note",
            "arena_lava_warning1", "arena_lava_warning2", "arena_space_fire", "arena_bleed_missileBoom",
            "arena_bleed_heliFire"]

WAVE_BANK_NAME = "Wave Bank"
RATE = 22050
SAMPLES = RATE // 10  # 0.1 s of silence
VOLUME_0DB = 0xB4  # XACT's volume byte for 0 dB
# categories: name, max instances (0xFF = no limit), instance flags (behaviour << 3: 2 = replace oldest),
# parent index, visibility flags (1 = background music, 2 = public)
CATEGORIES = [("Global", 0xFF, 0, 0xFFFF, 2), ("Default", 0xFF, 0, 0, 2), ("Music", 1, 2 << 3, 0, 3)]
DEFAULT, MUSIC = 1, 2


def settings():
    """RumbleII.xgs: header 'XGSF', tool version, format version 42, crc, timestamp, platform, counts, offsets."""
    header_size = 77
    cats = b"".join(struct.pack("<BHHBHBB", limit, 0, 0, flags, parent, VOLUME_0DB, visibility)
                    for _, limit, flags, parent, visibility in CATEGORIES)
    names = b"".join(name.encode("ascii") + b"\0" for name, *_ in CATEGORIES)
    cats_offset = header_size
    names_offset = cats_offset + len(cats)
    end = names_offset + len(names)
    header = b"XGSF" + struct.pack("<HHHIIB", 45, 42, 0, 0, 0, 1)
    header += struct.pack("<7H", len(CATEGORIES), 0, 0, 0, 0, 0, 0)
    # categories, variables, unknown, category name index, unknown, variable name index, category names,
    # variable names, RPC curves, DSP presets, DSP parameters
    header += struct.pack("<11I", cats_offset, end, 0, 0, 0, 0, names_offset, end, end, end, end)
    assert len(header) == header_size
    return header + cats + names


def wave_bank():
    """Wave Bank.xwb: 'WBND', version 46, header version 44, 5 segments (bank data, entry metadata, seek tables,
    entry names, wave data); one in-memory PCM entry."""
    data = bytes(SAMPLES * 2)
    bank_data = struct.pack("<ii", 0, 1) + WAVE_BANK_NAME.encode("ascii").ljust(64, b"\0")
    bank_data += struct.pack("<iiiiQ", 24, 0, 4, 0, 0)  # metadata size, name size, alignment, compact format, time
    # mini wave format: tag 0 (PCM), channels << 2, rate << 5, block align << 23, 16-bit flag << 31
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    entry = struct.pack("<IIIIII", SAMPLES << 4, fmt, 0, len(data), 0, 0)
    bank_offset = 52
    entry_offset = bank_offset + len(bank_data)
    data_offset = entry_offset + len(entry)
    header = b"WBND" + struct.pack("<ii", 46, 44)
    header += struct.pack("<10i", bank_offset, len(bank_data), entry_offset, len(entry), 0, 0, 0, 0,
                          data_offset, len(data))
    return header + bank_data + entry + data


def sound_bank():
    """Sound Bank.xsb: 'SDBK', format version 43; simple cues only, each pointing at one of two sounds."""
    cues = MUSIC_CUES + SFX_CUES
    header_size = 74 + 64
    wave_banks = WAVE_BANK_NAME.encode("ascii").ljust(64, b"\0")
    names = b"".join(name.encode("ascii") + b"\0" for name in cues)
    wave_banks_offset = header_size
    names_offset = wave_banks_offset + len(wave_banks)
    cues_offset = names_offset + len(names)
    sounds_offset = cues_offset + 5 * len(cues)
    # the SFX sound: simple, category Default, 0 dB, pitch 0, priority 0, track 0 of wave bank 0
    sfx = struct.pack("<BHBhBHHB", 0, DEFAULT, VOLUME_0DB, 0, 0, 0, 0, 0)
    # the music sound: complex, category Music, one clip whose one event plays track 0 looping forever
    music_offset = sounds_offset + len(sfx)
    clip_offset = music_offset + 9 + 1 + 9
    music = struct.pack("<BHBhBHB", 1, MUSIC, VOLUME_0DB, 0, 0, 0, 1)
    music += struct.pack("<BIHH", VOLUME_0DB, clip_offset, 0, 0)
    music += struct.pack("<BIH", 1, 1, 0)  # one event: id 1 (play wave) at time 0, no random offset
    music += struct.pack("<BBHBBHH", 0, 0, 0, 0, 255, 0, 0)  # track 0, wave bank 0, loop count 255 (infinite)
    table = b"".join(struct.pack("<BI", 4, music_offset if name in MUSIC_CUES else sounds_offset) for name in cues)
    header = b"SDBK" + struct.pack("<HHHIIB", 46, 43, 0, 0, 0, 1)
    header += struct.pack("<HHHHBHHH", len(cues), 0, 0, len(cues), 1, 2, len(names), 0)
    # simple cues, complex cues, cue names, unknown, variation tables, unknown, wave bank names,
    # cue name hash table, cue name hash values, sounds
    header += struct.pack("<10I", cues_offset, 0, names_offset, 0, 0, 0, wave_banks_offset, 0, 0, sounds_offset)
    header += b"Sound Bank".ljust(64, b"\0")
    assert len(header) == header_size
    return header + wave_banks + names + table + sfx + music


def main():
    folder = os.path.join(sys.argv[1], "Audio")
    os.makedirs(folder, exist_ok=True)
    for name, data in (("RumbleII.xgs", settings()), ("Wave Bank.xwb", wave_bank()), ("Sound Bank.xsb", sound_bank())):
        with open(os.path.join(folder, name), "wb") as f:
            f.write(data)


if __name__ == "__main__":
    main()
