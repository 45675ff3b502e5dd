// Stands in for the robot: answers obroLio's client frames on 127.0.0.1 as the robot's firmware does.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Robot
{
    public class RobotStandIn
    {
        TcpListener m_tcpServer;
        TcpClient m_tcpClient;
        Thread m_thServer;

        bool m_bPlaying;
        long m_nTimeUSec;                               // the time 0x61 last set (usec)
        Stopwatch m_swTime = Stopwatch.StartNew();      // time since it was set

        public byte[] LastSerialPacket;                 // the last serial packet taken (0x81)

        public int Port { get { return ((IPEndPoint)m_tcpServer.LocalEndpoint).Port; } }

        public void Start(int nPort)
        {
            m_tcpServer = new TcpListener(IPAddress.Loopback, nPort);
            m_tcpServer.Start();

            m_thServer = new Thread(new ThreadStart(ThreadServer));
            m_thServer.IsBackground = true;
            m_thServer.Start();
        }

        public void Stop()
        {
            m_tcpServer.Stop();
            if (m_tcpClient != null)
                m_tcpClient.Close();
        }

        void ThreadServer()
        {
            try
            {
                while (true)
                {
                    m_tcpClient = m_tcpServer.AcceptTcpClient();
                    try
                    {
                        NetworkStream stream = m_tcpClient.GetStream();
                        BinaryReader inData = new BinaryReader(stream);
                        while (true)
                        {
                            if (inData.ReadByte() != 0xFF)
                                continue;

                            int nId = inData.ReadByte();
                            int nCmd = inData.ReadByte();
                            byte[] pLen = inData.ReadBytes(4);
                            int nLen = (pLen[0] << 24) + (pLen[1] << 16) + (pLen[2] << 8) + pLen[3];
                            byte[] pData = inData.ReadBytes(nLen);
                            inData.ReadByte();                  // checksum

                            byte[] pAnswer = Answer(nCmd, pData, out int nAnswerCmd);
                            Send(stream, nId, nAnswerCmd, pAnswer);
                        }
                    }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                    m_tcpClient.Close();
                }
            }
            catch { }                                           // Stop()
        }

        byte[] Answer(int nCmd, byte[] pData, out int nAnswerCmd)
        {
            nAnswerCmd = nCmd;
            switch (nCmd)
            {
                case 241:                                       // Heartbeat
                    nAnswerCmd = 0xF1;
                    return new byte[0];
                case 0x41:                                      // Is Playing
                    return new byte[] { (byte)(m_bPlaying ? 1 : 0) };
                case 0x62:                                      // Time
                    {
                        long nTime = m_nTimeUSec + m_swTime.Elapsed.Ticks / 10;
                        long nSec = nTime / 1000000, nUSec = nTime % 1000000;
                        return new byte[] { (byte)(nSec >> 24), (byte)(nSec >> 16), (byte)(nSec >> 8), (byte)nSec,
                                            (byte)(nUSec >> 24), (byte)(nUSec >> 16), (byte)(nUSec >> 8), (byte)nUSec };
                    }
                // Both levels stay at 100 whatever the charge of a battery on a real robot, so a
                // caller never sees them fall or run low.
                case 0x63:                                      // Battery: robot, MID (full, at rest)
                    return new byte[] { 100, 100 };
                // No key is ever reported pressed here, so code that waits for a press on the
                // remote never sees one.
                case 0x65:                                      // Remocon: no key pressed
                    return new byte[] { 0, 0 };
            }

            int nStatus = 0;
            if (nCmd == 0x40)                                   // Task / Motion Play
                m_bPlaying = true;
            else if (nCmd == 0x42)                              // Stop
                m_bPlaying = false;
            else if (nCmd == 0x61 && pData.Length == 8)         // Set Time
            {
                m_nTimeUSec = (((long)pData[0] << 24) + (pData[1] << 16) + (pData[2] << 8) + pData[3]) * 1000000
                            + (pData[4] << 24) + (pData[5] << 16) + (pData[6] << 8) + pData[7];
                m_swTime.Restart();
            }
            else if (nCmd == 0x81)                              // Serial packet
            {
                if (SerialChecksumOk(pData))
                    LastSerialPacket = pData;
                else
                    nStatus = 3;
            }

            nAnswerCmd = 0xF0;
            return new byte[] { (byte)nCmd, (byte)nStatus };
        }

        static bool SerialChecksumOk(byte[] pbytePacket)
        {
            if (pbytePacket.Length < 7)
                return false;

            byte byteChksum = (byte)(pbytePacket[2] ^ pbytePacket[3] ^ pbytePacket[4]);
            for (int i = 7; i < pbytePacket.Length; i++)
                byteChksum ^= pbytePacket[i];
            byteChksum &= 0xFE;

            return pbytePacket[5] == byteChksum && pbytePacket[6] == (byte)(~byteChksum & 0xFE);
        }

        static void Send(NetworkStream stream, int nId, int nCmd, byte[] pData)
        {
            byte[] txed_packet = new byte[pData.Length + 8];
            int k = 0;
            txed_packet[k++] = 0xFF;
            txed_packet[k++] = (byte)nId;
            txed_packet[k++] = (byte)nCmd;
            txed_packet[k++] = (byte)(pData.Length >> 24);
            txed_packet[k++] = (byte)(pData.Length >> 16);
            txed_packet[k++] = (byte)(pData.Length >> 8);
            txed_packet[k++] = (byte)pData.Length;
            Array.Copy(pData, 0, txed_packet, k, pData.Length);

            byte byteChksum = txed_packet[1];
            for (int i = 2; i < txed_packet.Length - 1; i++)
                byteChksum ^= txed_packet[i];
            txed_packet[txed_packet.Length - 1] = (byte)(byteChksum & 0x7F);

            stream.Write(txed_packet, 0, txed_packet.Length);
        }
    }
}
