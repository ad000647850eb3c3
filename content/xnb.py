"""Shared writer for the placeholder content: an XNB file as MonoGame 3.8.3 reads it
(magic "XNB", platform 'd' (DesktopGL), version 5, flags 0, size, type readers, shared resources, object)."""
import os
import struct


def varint(n):
    """7-bit encoded int, as BinaryReader.Read7BitEncodedInt reads it."""
    out = bytearray()
    while True:
        b = n & 0x7F
        n >>= 7
        if n:
            out.append(b | 0x80)
        else:
            out.append(b)
            return bytes(out)


def string(s):
    """A string as BinaryReader.ReadString reads it."""
    data = s.encode("utf-8")
    return varint(len(data)) + data


def matrix(m=None):
    """16 little-endian floats, row-major as ContentReader.ReadMatrix reads them; identity by default."""
    m = m or (1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1)
    return struct.pack("<16f", *m)


def xnb(readers, body, shared=()):
    """readers: list of (reader type name, version); body: bytes of the primary object (starting with its
    7-bit reader index, 1-based); shared: bytes of each shared resource (each starting with its reader index)."""
    data = varint(len(readers))
    for name, version in readers:
        data += string(name) + struct.pack("<i", version)
    data += varint(len(shared)) + body + b"".join(shared)
    header = b"XNBd" + bytes([5, 0])
    return header + struct.pack("<I", len(header) + 4 + len(data)) + data


def write(root, asset, data):
    """Writes Content/<asset>.xnb under root."""
    path = os.path.join(root, asset + ".xnb")
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)
