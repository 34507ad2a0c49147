/*
 * Declares a byte-queue interface: size queries plus count-based Write, Read, Peek and Seek that
 * return success.
 */
using UnityEngine;

public interface ReadableQueue
{
    bool    IsEmpty();
    int     Size();
    int     Capacity();

    bool    Write(byte[] data, int size);
    bool    Read(ref byte[] data, int size);
    bool    Peek(ref byte[] data, int size);
    bool    Seek(int size);
}
