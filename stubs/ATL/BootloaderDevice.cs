// Stands in for the robot's serial bootloader behind the port handle at CBootloader+0x10: a flash of 64K words.
using System;
using System.Collections.Generic;

/// <summary>
/// Every byte it takes is echoed. 'A' takes the word address low byte first, 'a' gives it back low
/// byte first, 'R' gives the flash word at the address and 'T' puts a word into the page buffer,
/// both low byte first and moving on a word; 'E' erases and 'W' writes the addressed 128-word page.
/// </summary>
internal sealed unsafe class BootloaderDevice : Module1.HandleDevice
{
    private readonly ushort[] flash = new ushort[0x10000];
    private readonly ushort[] page = new ushort[128];
    private readonly Queue<byte> output = new();
    private ushort address;
    private char command;   // 'A' or 'T' while its two bytes are still coming
    private byte low;
    private bool gotLow;

    internal BootloaderDevice() => Erase(0, flash.Length);

    internal override uint Write(byte* data, uint count)
    {
        for (uint i = 0; i < count; i++)
            Take(data[i]);
        return count;
    }

    internal override uint Read(byte* buffer, uint count)
    {
        uint n = 0;
        for (; n < count && output.Count > 0; n++)
            buffer[n] = output.Dequeue();
        return n;
    }

    private void Take(byte b)
    {
        output.Enqueue(b);
        if (command != '\0')
        {
            if (!gotLow)
            {
                low = b;
                gotLow = true;
                return;
            }
            var word = (ushort)(b << 8 | low);
            if (command == 'A')
                address = word;
            else
                page[address++ & 127] = word;
            command = '\0';
            return;
        }
        int start = address & ~127;
        switch ((char)b)
        {
            case 'A':
            case 'T':
                command = (char)b;
                gotLow = false;
                break;
            case 'a':
                Give(address);
                break;
            case 'R':
                Give(flash[address++]);
                break;
            case 'E':
                Erase(start, 128);
                break;
            case 'W':
                Array.Copy(page, 0, flash, start, 128);
                break;
        }
    }

    private void Erase(int start, int count)
    {
        for (int i = start; i < start + count; i++)
            flash[i] = 0xFFFF;
    }

    private void Give(ushort word)
    {
        output.Enqueue((byte)word);
        output.Enqueue((byte)(word >> 8));
    }
}
