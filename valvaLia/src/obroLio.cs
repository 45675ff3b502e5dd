/*
 * Runs a TCP link between a PC and a robot in both roles: a one-client listener that authenticates
 * its peer and serves file list, file receive and file send requests from two folders, and a
 * client that sends requests, parses replies on a background thread and carries serial motor
 * packets. Both sides use one frame shape: 0xFF, an ID byte, a command byte, a big-endian 4-byte
 * length, the payload and a 7-bit XOR checksum. On the client side each request method first
 * snapshots the sequence counter. Callers then poll drsock_client_wait or the getters until
 * ThreadClient counts a reply and stores its fields. Motor commands are staged per axis in
 * m_pSMot, converted between angles and counts, clipped to limits and sent together as one inner
 * serial packet inside a 0x81 frame. Stop and emergency flags block every move and reset until
 * they are cleared explicitly.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace valvaLia 
{
    /// <summary>
    /// One instance carries both the listener role and the client role, and their threads touch
    /// separate fields, so either role can run without the other. m_strOrgPath, fixed at
    /// construction, is the base folder that the server's list and send handlers read from.
    /// </summary>
    public class obroLio
    {
        #region 로봇 새로운 펌웨어 업그레이드 관련 const, 상수들 

        /// <summary>
        /// Status codes carried in the second payload byte of a 0xF0 acknowledgement. The server
        /// sends them through drsock_server_send_ack, and ThreadClient copies a matching byte into
        /// m_nProcess_Client, so the numbers must stay equal to the bytes on the wire.
        /// drsock_client_packet_status_tostring maps each code to text.
        /// </summary>
        public const int _RET_RECEIVE_OK = 0;
        public const int _RET_PROCESS_END = 1;
        public const int _RET_PROCESS_FAILED = 2;
        public const int _RET_CHECKSUM_ERROR = 3;
        public const int _RET_TIME_OUT_ERROR = 4;
        public const int _RET_LENGTH_ERROR = 5;

        /// <summary>
        /// Fixed width of every file name field on the wire. Most builders copy at most 50 name
        /// bytes and leave the last byte zero; the task play, delete and upload requests allow all
        /// 51 bytes. Readers trim trailing NULs.
        /// </summary>
        public const int _SIZE_FILENAME = 51;										// 파일 이름 크기 

        /// <summary>
        /// Slot index in the static CdrDaldarexTimer arrays used by drsock_client_wait; it must
        /// stay below the length of those arrays.
        /// </summary>
        const int _TID_WAIT_TIMER = 50;					// 윈도우 타이머 번호
        const int _WAIT_TIMER = 500;						// 500 ms

        const int _ADDRESS_TORQUE_CONTROL = 52;			//	2Byte	Torque Enable 토크 제어 명령 번지(Address) 		
        const int _ADDRESS_LED_CONTROL = 53;				//	1Byte	LED 제어 명령 번지(Address) 
        const int _ADDRESS_VOLTAGE = 54;					//	1Byte	1V 분해능으로 현재 전압 값을 읽는 번지(Address) 
        const int _ADDRESS_TEMPERATURE = 55;				//	1Byte	1℃ 분해능으로 현재 온도 값을 읽는 번지(Address) 
        const int _ADDRESS_PRESENT_CONTROL_MODE = 56;	//	1Byte	현재 토크 제어 명령을 읽는 번지(Address) 
        const int _ADDRESS_TICK = 57;						//	2Byte	MSEC 단위로 Tick값을 읽는 번지(Address) 
        const int _ADDRESS_CALIBRATED_POSITION = 58;		//	2Byte	calibrated position value를 읽는 번지(Address) 
        #endregion

        #region 로봇 기존 내려오던 펌웨어 관련 

        /// <summary>
        /// Byte offsets inside the inner serial packet built by the motor and MPSU methods: two
        /// 0xFF header bytes, the total packet size including this 7-byte header, the target ID,
        /// the command and two checksum bytes. The payload starts at offset 7.
        /// </summary>
        const int _HEADER1 = 0;	//	0xFF, 0xFF
        const int _HEADER2 = 1;
        const int _SIZE = 2;		//	패킷 혹은 문자열 크기
        const int _ID = 3;		//	패킷의 대상 ID
        const int _CMD = 4;		//	패킷의 명령어
        const int _CHECKSUM1 = 5;	//	패킷의 체크섬 하위 7비트
        const int _CHECKSUM2 = 6;	//	패킷의 체크섬 상위 7비트
        const int _SIZE_PACKET_HEADER = 7;	//	패킷 헤더의 크기

        /// <summary>
        /// Bits of each axis's nFlag byte, which request_move sends after the position. The
        /// set_cmd_flag_* methods clear and set one bit at a time; for example, stop plus green LED
        /// gives 1 | 4 = 5.
        /// </summary>
        const int _FLAG_STOP = 1;
        const int _FLAG_MODE_SPEED = 2;
        const int _FLAG_LED_GREEN = 4;
        const int _FLAG_LED_BLUE = 8;
        const int _FLAG_LED_RED = 16;
        const int _FLAG_NO_ACTION = 32;
        #endregion

        #region 서버

        /// <summary>
        /// Set true by ThreadServer once a client has been accepted and its streams are ready, and
        /// set false when that thread's loop ends or throws. It says nothing about whether the
        /// listener is still open.
        /// </summary>
        bool m_bThread_Server;
        TcpListener m_tcpServer;
        TcpClient m_tcpServer_Client;
        Thread m_thServer;

        /// <summary>
        /// Both wrap the same NetworkStream of the accepted client through separate
        /// BufferedStreams. Outgoing bytes reach the socket only when drsock_server_send calls
        /// Flush.
        /// </summary>
        BinaryWriter m_bwServer_outData;
        BinaryReader m_brServer_inData;

        /// <summary>
        /// Counts the frames ThreadServer has handled: every auth attempt and every frame processed
        /// after authentication, but not the frames dropped before authentication. It is reset to
        /// zero on each accepted connection.
        /// </summary>
        int m_nServer_Seq;

        /// <summary>
        /// Command byte of the last complete frame read. It is set before the authentication check,
        /// so it also reflects frames that were then ignored.
        /// </summary>
        int m_nReceived_ServerCmd;

        /// <summary>
        /// Consecutive failed auth attempts on the current connection. A success resets it, and
        /// reaching three closes the connection.
        /// </summary>
        int m_nCntAuth;
        bool m_bAuth;

        /// <summary>
        /// Account compared against the ID and password in an auth frame after trailing NULs are
        /// stripped. drsock_server_set_account replaces both, and the comparison is an exact,
        /// case-sensitive string match.
        /// </summary>
        string m_strAuthID = "test";
        string m_strAuthPassWord = "1234";

        /// <summary>
        /// File list from the latest client-side 0x31 reply: the count plus count × 51 raw name
        /// bytes. ThreadClient fills it and drsock_client_get_FileList reads it; the count stays
        /// zero until a reply for that folder arrives.
        /// </summary>
        int m_nFileList_master;
        byte[] m_pbyteFileList_master = null;

        int m_nFileList_user;
        byte[] m_pbyteFileList_user = null;

        /// <summary>
        /// Working directory captured in the constructor. The server's list and send handlers build
        /// their master/ and user/ paths on it, so later changes of the current directory do not
        /// move those paths.
        /// </summary>
        string m_strOrgPath = "";

        #endregion

        #region 클라이언트

        bool m_bThread_Client;
        TcpClient m_tcpClient;
        Thread m_thClient;

        /// <summary>
        /// Last status from the robot: either the status byte of a 0xF0 reply, or RECEIVE_OK /
        /// LENGTH_ERROR chosen by ThreadClient after length checks on other replies. No request
        /// resets it, so a caller that needs a fresh value waits for m_nClient_Seq to move first.
        /// </summary>
        int m_nProcess_Client;
        bool m_bClientAuth;
        /// <summary>
        /// Incremented by ThreadClient for every frame addressed to m_nClientId, whatever its
        /// command. drsock_client_set_busy copies it into m_nClient_Seq_Back, and
        /// drsock_client_is_busy compares the two to tell whether a reply has arrived since then.
        /// </summary>
        int m_nClient_Seq;

        /// <summary>
        /// This value is the second byte of every frame the client sends, and ThreadClient drops
        /// any incoming frame whose second byte differs from it.
        /// </summary>
        int m_nClientId = 0xC0; // 2020년 신형 로봇들 ID는 모두 0xC0, 사용자가 원하면 0xC1도 가능.

        /// <summary>
        /// Raw NetworkStream of m_tcpClient. The reader and writer below wrap the same stream
        /// through separate BufferedStreams, and drsock_client_disconnect closes all three.
        /// </summary>
        NetworkStream m_streamClient;
        BinaryWriter m_bwClient_outData;
        BinaryReader m_brClient_inData;

        /// <summary>
        /// Robot clock from the last 0x62 reply: whole seconds and microseconds, both decoded
        /// big-endian from the 8-byte payload.
        /// </summary>
        int m_nTimeSec;
        int m_nTimeUSec;
        /// <summary>
        /// Raw capture of the last frame stored while m_bIgnoreParser is set. A value of -1 means
        /// nothing has been captured yet, and drsock_client_get_packetdata fails until both fields
        /// turn non-negative.
        /// </summary>
        int m_nPacket_Cmd = -1;
        int m_nPacket_Length = -1;

        /// <summary>
        /// Two battery bytes from the last valid 0x63 reply, 0 to 255 each, kept until the next
        /// valid reply.
        /// </summary>
        int m_nRobotBatt;
        int m_nMIDBatt;

        /// <summary>
        /// Two bytes from the last valid 0x65 reply, stored exactly as they arrive.
        /// </summary>
        int m_nRmcLength;
        int m_nRmcData;

        /// <summary>
        /// Byte from the last 0x41 reply converted to bool, so any nonzero value reads as playing.
        /// </summary>
        bool m_bPlaying;
        /// <summary>
        /// Snapshot of m_nClient_Seq taken by drsock_client_set_busy before each request. While the
        /// two values are equal, the client counts as busy.
        /// </summary>
        int m_nClient_Seq_Back;

        /// <summary>
        /// When true, ThreadClient copies every matching frame into the m_nPacket_* fields. It then
        /// skips the per-command parsing for all commands except 0xF0 and 0xF1, whose status
        /// handling always runs.
        /// </summary>
        bool m_bIgnoreParser;
        byte[] m_pbytePacketData;


        #endregion

        /// <summary>
        /// Address and port of the last successful connect. Port 7000 makes ThreadClient save
        /// received files under task/ instead of motion/.
        /// </summary>
        string m_strCurrentIp = "";
        int m_nCurrentPort = 0;

        /// <summary>
        /// Number of axes, counted from 0, that the bulk motor methods loop over. request_move
        /// sizes its buffer as 1 + 4 × this value, so it must not exceed the 256 entries of
        /// m_pSMot.
        /// </summary>
        int m_nMotor_Max = 30;

        /// <summary>
        /// Boolean aliases used throughout. A comparison such as drsock_client_connected() ==
        /// _RESULT_FAIL simply tests for false.
        /// </summary>
        public static bool _RESULT_OK = true;
        public static bool _RESULT_FAIL = false;

        /// <summary>
        /// When true, both Clip overloads return the value unchanged, so angle and count limits are
        /// bypassed.
        /// </summary>
        bool m_bIgnoredLimit = false;
        /// <summary>
        /// Set by drsock_client_serial_motor_request_ems. While it is true, request_move and
        /// request_reset return failure at once; only reset_ems or reset clears it.
        /// </summary>
        bool m_bEms = false;
        /// <summary>
        /// Set after drsock_client_serial_motor_request_stop has sent its stop move. Like m_bEms,
        /// it blocks further moves and resets until reset_stop or reset clears it.
        /// </summary>
        bool m_bStop = false;

        /// <summary>
        /// Per-axis staging record. The calibration fields come from set_param and nPos and nFlag
        /// from the set_cmd methods. bEn marks the axis for the next request_move, which clears it
        /// after packing.
        /// </summary>
        public struct SMot_t
        {
            /// <summary>
            /// True once a command is staged for this axis. request_move packs only enabled axes
            /// and then disables every axis it visits.
            /// </summary>
            public bool bEn;

            public int nDir;			// 모터 방향
            public int nCenterPos;	// 모터 Center 위치 값(Evolution)
            public float fMechMove;	// 좌우 스토퍼(Stopper) 간의 기계적인 움직일 수 있는 이동 거리(Evolution)
            public float fDegree;	// 모터의 스토퍼 간의 각도 차이 (ex 300도, 90도, 180o 등)
            public float fLimitUp;	// 각도 상한 리밋(Angle)
            public float fLimitDn;	// 각도 하한 리밋(Angle)

            // - Evolution 은 Max값이 +/-150도, 이를 넘지 않도록 대칭적으로 FLimitUp/DN을 설정할 것. (예를 들어 +/-180도처럼), 즉 FLimitUp, -FLimitDn <= 150 (도)
            // - Composite 는 Max값이 +/-90도, 이를 넘지 않도록 대칭적으로 FLimitUp/DN을 설정할 것. (예를 들어 +/-180도처럼), 즉 FLimitUp, -FLimitDn <= 90 (도)

            public int nID;				// 모터의 ID
            /// <summary>
            /// Staged target in encoder counts. request_move sends its low 16 bits, low byte first,
            /// so values outside 0..65535 wrap.
            /// </summary>
            public int nPos;				// 모터의 위치
            public int nTime;			// 모터의 이동 시간 Trapezoidal Velocity Profile
            public int nFlag;			// 모터의 Flag
        } ;

        #region 시리얼 분리
        /// <summary>
        /// Indexed by axis number, with 256 entries so any byte-sized axis value fits. The elements
        /// are value-type structs, so fields are updated in place through the array index.
        /// </summary>
        SMot_t[] m_pSMot = new SMot_t[0xFF + 1];

        /// <summary>
        /// Reverse map from motor ID to axis, filled by set_param. An entry that was never set
        /// reads as axis 0.
        /// </summary>
        int[] m_pnAxis_By_ID = new int[0xFF + 1];
        #endregion

        /// <summary>
        /// Records the current directory as the base for server-side file paths. No socket opens
        /// until a start or connect method is called.
        /// </summary>
        public obroLio()
        {
            m_strOrgPath = Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// On collection, closes the accepted server client, stops the listener and closes the
        /// client connection. Both calls check their own state first, so an instance that never
        /// connected just returns from them.
        /// </summary>
        ~obroLio()
        {
            drsock_server_stop();
            drsock_client_disconnect();
        }

        #region 로봇 서버 관련
        public bool drsock_server_thread_started()
        {
            return m_bThread_Server;
        }

        /// <summary>
        /// True only while the listener exists and the accepted client reports Connected.
        /// TcpClient.Connected reflects the last socket operation, which is why ThreadServer
        /// rechecks it after every read.
        /// </summary>
        public bool drsock_server_connected()
        {
            if (drsock_server_started() == false)
                return false;

            if (m_tcpServer_Client == null)
                return false;

            return m_tcpServer_Client.Connected;
        }


        /// <summary>
        /// Reports only whether a listener object exists; drsock_server_stop sets it to null.
        /// </summary>
        public bool drsock_server_started()
        {
            if (m_tcpServer == null)
                return false;
            else
                return true;
        }

        public int drsock_server_seq()
        {
            return m_nServer_Seq;
        }

        public int drsock_server_get_result_cmd()
        {
            return m_nReceived_ServerCmd;
        }

        /// <summary>
        /// Result of the latest auth attempt on the current connection; ThreadServer sets it back
        /// to false whenever a new client is accepted.
        /// </summary>
        public bool drsock_server_get_auth()
        {
            return m_bAuth;
        }

        /// <summary>
        /// Replaces the account checked by the next auth frame. An already authenticated connection
        /// stays authenticated.
        /// </summary>
        public void drsock_server_set_account(string strID, string strPassWord)
        {
            m_strAuthID = strID;
            m_strAuthPassWord = strPassWord;
        }

        /// <summary>
        /// Sends command 240 with the payload [current command, status], which is the shape
        /// ThreadClient reads as 0xF0: byte 0 echoes the command and byte 1 holds one of the _RET_*
        /// codes.
        /// </summary>
        public void drsock_server_send_ack(int nCurrentCmd, int nStatus)
        {
            drsock_server_send_2_data(240, (byte)(nCurrentCmd & 0xFF), (byte)(nStatus & 0xFF));
        }

        /// <summary>
        /// Joins four octets into dotted text and passes it to the string overload, which splits it
        /// again.
        /// </summary>
        public bool drsock_server_start(int nA, int nB, int nC, int nD, int nPort)
        {
            string strIp = nA.ToString() + "." + nB.ToString() + "." + nC.ToString() + "." + nD.ToString();
            return drsock_server_start(strIp, nPort);
        }

        /// <summary>
        /// Parses the dotted address, opens a listener on it and starts ThreadServer, which waits
        /// for one client. Returns false if the text does not hold exactly four numeric parts or
        /// the listener cannot start.
        /// </summary>
        public bool drsock_server_start(string strIP, int nPort)
        {
            bool bResult;

            try
            {
                byte[] addressBytes = new byte[4];

                // Each part is masked to its low byte, so 256 becomes 0. A fifth part overruns the
                // 4-byte array and lands in the catch, which returns false.
                string[] strDigit = strIP.Split('.');
                int i = 0;
                int nDigit;
                foreach (var e in strDigit)
                {
                    nDigit = Convert.ToInt32(e);
                    addressBytes[i++] = (byte)(nDigit & 0xFF);
                }

                // Fewer than four parts, such as a three-part address, fail here.
                if (i != 4)
                    return _RESULT_FAIL;

                IPAddress ipAddress = new IPAddress(addressBytes);

                // Start binds and begins listening at once. The accept happens on the new thread,
                // so this call returns without waiting for a client.
                m_tcpServer = new TcpListener(ipAddress, nPort);	// Server Create, Port Setting
                m_tcpServer.Start();							// Port Open -> Client Wait

                m_thServer = new Thread(new ThreadStart(ThreadServer));
                m_thServer.Start();							// Thread Start

                addressBytes = null;
                ipAddress = null;
                bResult = _RESULT_OK;
            }
            catch
            {
                bResult = _RESULT_FAIL;
            }

            return bResult;
        }

        /// <summary>
        /// Closes the accepted client first so that ThreadServer's pending read fails and its loop
        /// ends. It then stops the listener, which also breaks a pending AcceptTcpClient. Nulling
        /// the field makes drsock_server_started and drsock_server_connected report false.
        /// </summary>
        public void drsock_server_stop()
        {
            bool bConnected = drsock_server_connected();
            bool bStarted = drsock_server_started();

            if (bConnected)
                m_tcpServer_Client.Close();

            if (bStarted)
                m_tcpServer.Stop();

            m_tcpServer = null;
        }

        /// <summary>
        /// Writes the whole frame into the buffered writer and flushes it. Returns false when no
        /// client is connected or the write throws, and true otherwise.
        /// </summary>
        public bool drsock_server_send(byte[] byteData)
        {
            try
            {
                if (drsock_server_connected() == _RESULT_FAIL)
                    return _RESULT_FAIL;

                if (drsock_server_connected())
                    m_bwServer_outData.Write(byteData);

                if (drsock_server_connected())
                    m_bwServer_outData.Flush();
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Returns 0 both for a real zero byte and for a failed read, so callers must check
        /// drsock_server_connected after each call. On an exception the client is closed, which
        /// makes that check fail and ends the loop.
        /// </summary>
        public Byte drsock_server_get_byte()
        {
            try
            {
                if (drsock_server_connected())
                    return m_brServer_inData.ReadByte();
                else
                    return 0;
            }
            catch { m_tcpServer_Client.Close(); return 0; }     // the peer closed or the connection broke
        }

        /// <summary>
        /// Reads two bytes big-endian, so 0x01 0x2C gives 300. Returns 0 if the connection dropped
        /// during the read.
        /// </summary>
        public int drsock_server_get_int16()
        {
            int nData;
            byte[] temp = drsock_server_get_bytes(2);

            nData = (temp[0] << 8);
            nData += temp[1];

            if (drsock_server_connected())
                return nData;
            else
                return 0;
        }

        /// <summary>
        /// Reads four bytes big-endian, so 00 00 00 2A gives 42. A top byte of 0x80 or more yields
        /// a negative int.
        /// </summary>
        public int drsock_server_get_int32()
        {
            int nData;
            byte[] temp = drsock_server_get_bytes(4);

            nData = (temp[0] << 24);
            nData += (temp[1] << 16);
            nData += (temp[2] << 8);
            nData += (temp[3]);

            if (drsock_server_connected())
                return nData;
            else
                return 0;
        }

        /// <summary>
        /// BinaryReader.ReadBytes returns fewer bytes than asked only when the stream ends first.
        /// There is no exception handling here, so a failed read goes up to ThreadServer's outer
        /// catch.
        /// </summary>
        public byte[] drsock_server_get_bytes(int nSize)
        {
            return m_brServer_inData.ReadBytes(nSize);
        }

        /// <summary>
        /// Builds a frame with an empty payload: 0xFF, 0xC0, the command, four zero length bytes
        /// and the checksum, 8 bytes in all. For command 241 the checksum is 0xC0 ^ 0xF1 = 0x31,
        /// which the 7-bit mask leaves as 0x31.
        /// </summary>
        public void drsock_server_send_command(int nCommand)
        {
            int i, k;
            int nDataSize = 0;
            // Every frame is its payload plus 8 bytes: one start byte, one ID byte, one command
            // byte, four length bytes and one checksum byte.
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(0xC0);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);

            // The checksum XORs every byte from the ID through the last payload byte, skipping the
            // 0xFF start and its own slot, and then keeps the low 7 bits.
            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_server_send(byteArrayData);
        }

        /// <summary>
        /// Same frame with a one-byte payload, 9 bytes in total; ThreadServer uses it for the auth
        /// result.
        /// </summary>
        public void drsock_server_send_1_data(int nCommand, byte byteOneData)
        {
            int i, k;
            int nDataSize = 1;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(0xC0);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);

            byteArrayData[k++] = (byte)(byteOneData & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_server_send(byteArrayData);
        }

        /// <summary>
        /// Two-byte payload variant, used by drsock_server_send_ack.
        /// </summary>
        public void drsock_server_send_2_data(int nCommand, byte byteData1, byte byteData2)
        {
            int i, k;
            int nDataSize = 2;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(0xC0);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);

            byteArrayData[k++] = (byte)(byteData1 & 0xFF);
            byteArrayData[k++] = (byte)(byteData2 & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_server_send(byteArrayData);
        }

        public void drsock_server_send_3_data(int nCommand, byte byteData1, byte byteData2, byte byteData3)
        {
            int i, k;
            int nDataSize = 3;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(0xC0);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);

            byteArrayData[k++] = (byte)(byteData1 & 0xFF);
            byteArrayData[k++] = (byte)(byteData2 & 0xFF);
            byteArrayData[k++] = (byte)(byteData3 & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_server_send(byteArrayData);
        }

        public void drsock_server_send_4_data(int nCommand, byte byteData1, byte byteData2, byte byteData3, byte byteData4)
        {
            int i, k;
            int nDataSize = 4;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(0xC0);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);

            byteArrayData[k++] = (byte)(byteData1 & 0xFF);
            byteArrayData[k++] = (byte)(byteData2 & 0xFF);
            byteArrayData[k++] = (byte)(byteData3 & 0xFF);
            byteArrayData[k++] = (byte)(byteData4 & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_server_send(byteArrayData);
        }

        /// <summary>
        /// General frame builder. It copies the first nSize bytes of byteArrayData after the 7-byte
        /// head, so the array may be longer than nSize but never shorter. A 156-byte file list
        /// becomes a 164-byte frame.
        /// </summary>
        public void drsock_server_send_data(int nCommand, int nSize, byte[] byteArrayData)
        {
            int i, k;
            int nFullSize = nSize + 8;
            byte[] txed_packet = new byte[nFullSize];

            k = 0;
            txed_packet[k++] = (byte)(0xFF);
            txed_packet[k++] = (byte)(0xC0);
            txed_packet[k++] = (byte)(nCommand & 0xFF);
            txed_packet[k++] = (byte)((nSize >> 24) & 0xFF);
            txed_packet[k++] = (byte)((nSize >> 16) & 0xFF);
            txed_packet[k++] = (byte)((nSize >> 8) & 0xFF);
            txed_packet[k++] = (byte)((nSize) & 0xFF);

            for (i = 0; i < nSize; i++)
            {
                txed_packet[k++] = (byte)(byteArrayData[i] & 0xFF);
            }

            byte byteChksum = txed_packet[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= txed_packet[i];
            }
            txed_packet[k++] = (byte)(byteChksum & 0x7F);

            drsock_server_send(txed_packet);
        }

        /// <summary>
        /// Accepts strFileName only if combining it with strDirectory and normalising the result
        /// stays strictly inside that directory. It returns false for: names with .. that climb
        /// out; rooted names, because Path.Combine then drops the directory; empty names; the
        /// directory itself; and names with invalid path characters.
        /// </summary>
        private static bool IsPathInsideDirectory(string strDirectory, string strFileName)
        {
            try
            {
                if (string.IsNullOrEmpty(strFileName))
                    return false;

                string strBase = Path.GetFullPath(strDirectory);
                // Appending the separator keeps a sibling such as masterX from matching the prefix
                // master.
                if (!strBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    strBase += Path.DirectorySeparatorChar;

                string strFull = Path.GetFullPath(Path.Combine(strDirectory, strFileName));
                return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase) && strFull.Length > strBase.Length;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Server loop for one connection: it accepts a single client and then reads frames until
        /// the link drops. Until an auth frame succeeds, every other command is read and discarded.
        /// After that, commands 49, 50 and 51 list, receive and send files. When the loop ends the
        /// thread exits, and no further client is accepted until drsock_server_start runs again.
        /// </summary>
        void ThreadServer()
        {
            try
            {
                // If drsock_server_stop ends the listener while this call is waiting, the
                // exception is caught below and the thread flag drops to false.
                m_tcpServer_Client = m_tcpServer.AcceptTcpClient(); // 클라인언트가 접속할 때까지 대기 상태

                // The streams are created before m_bThread_Server is set, so a caller who sees the
                // flag can already send.
                m_bwServer_outData = new BinaryWriter(new BufferedStream(m_tcpServer_Client.GetStream()));
                m_brServer_inData = new BinaryReader(new BufferedStream(m_tcpServer_Client.GetStream()));

                m_nServer_Seq = 0;

                // Each accepted connection starts unauthenticated, with a fresh failure count.
                m_nCntAuth = 0;
                m_bAuth = false;

                m_bThread_Server = _RESULT_OK;

                // The parser reads byte by byte. It hunts for 0xFF, then requires 0xC0, then reads
                // the command, length, payload and checksum. Any other byte after 0xFF drops the
                // pair, and the hunt resumes with the next byte.
                while (drsock_server_connected() == _RESULT_OK)
                {
                    // The connection is checked again after every read, because a failed read
                    // returns 0 and only the closed socket tells it apart from data.
                    byte data = drsock_server_get_byte();
                    if (drsock_server_connected() == _RESULT_FAIL)
                        break;

                    if (data == (byte)(0xFF))
                    {
                        data = drsock_server_get_byte();
                        if (drsock_server_connected() == _RESULT_FAIL)
                            break;

                        if (data == (byte)(0xC0))
                        {
                            int nCmd = drsock_server_get_byte();
                            if (drsock_server_connected() == _RESULT_FAIL)
                                break;

                            // The length is a big-endian 32-bit count, and the payload read below
                            // waits for that many bytes.
                            int nLen = drsock_server_get_int32();
                            if (drsock_server_connected() == _RESULT_FAIL)
                                break;

                            byte[] pData = drsock_server_get_bytes(nLen);
                            if (drsock_server_connected() == _RESULT_FAIL)
                                break;

                            // Consumes the trailing checksum byte so the next frame starts
                            // aligned.
                            drsock_server_get_byte();
                            if (drsock_server_connected() == _RESULT_FAIL)
                                break;

                            // Recorded for every complete frame, including frames ignored below
                            // for lack of authentication.
                            m_nReceived_ServerCmd = nCmd;

                            // Auth is the only command handled before authentication. A 42-byte
                            // payload holds a 21-byte ID and a 21-byte password, both NUL padded
                            // and decoded with the system default encoding.
                            if (nCmd == 113)
                            {
                                // #define _ACK_AUTH							0x71
                                // 	- 로봇은 GUI 컴퓨터로부터 'Recv_ID', 'Recv_CMD', 'Recv_Length', Recv_PassWrd, 'Check_Sum' 순서로 배치된 사용자 인증 정보를 받는다. 
                                // 	- 로봇은 GUI 컴퓨터의 ID와 Password(기본 TEST/1234, drsock_server_set_account로 바꿈)를 확인하고 인증 결과를 전송한다. 

                                if (nLen == 42)
                                {
                                    string sID, sPass;
                                    sID = System.Text.Encoding.Default.GetString(pData, 0, 21);
                                    sPass = System.Text.Encoding.Default.GetString(pData, 21, 21);

                                    int nCmp = 0;

                                    // Trailing NULs are stripped before comparing, so a short ID
                                    // padded to 21 bytes matches. A 21-byte field with no NUL is
                                    // compared whole.
                                    if (sID.Trim('\0') == m_strAuthID)
                                        nCmp++;
                                    if (sPass.Trim('\0') == m_strAuthPassWord)
                                        nCmp++;

                                    // Both fields must match. The reply is a one-byte payload on
                                    // the auth command, 1 for success and 0 for failure, which is
                                    // the form ThreadClient's 0x71 case reads.
                                    if (nCmp == 2)
                                    {
                                        m_bAuth = true;

                                        m_nCntAuth = 0;
                                        drsock_server_send_1_data(nCmd, 0x01);
                                    }
                                    else
                                    {
                                        m_bAuth = false;
                                        m_nCntAuth++;
                                        drsock_server_send_1_data(nCmd, 0x00);
                                    }
                                }
                                else
                                {
                                    // A payload of any length other than 42 counts as a failed
                                    // attempt but gets no reply.
                                    m_bAuth = false;
                                    m_nCntAuth++;
                                }

                                // On the third consecutive failure the client is closed, which
                                // ends the loop, and the counters are cleared. Example: wrong,
                                // wrong, wrong closes after the third attempt; wrong, right, wrong
                                // does not.
                                if (m_nCntAuth >= 3)
                                {
                                    m_tcpServer_Client.Close();

                                    m_nCntAuth = 0;
                                    m_bAuth = false;
                                }

                                // Auth attempts advance the sequence even when they fail.
                                m_nServer_Seq++;
                            }
                            else if (m_bAuth == _RESULT_OK)
                            {
                                // Commands not listed here fall through with no reply, but they
                                // still advance m_nServer_Seq below.
                                switch (nCmd)
                                {
                                    case 49:           // _ACK_FILELIST
                                        {
                                            // #define _ACK_FILELIST						0x31						// 파일 리스트 보내기
                                            // 	- GUI 컴퓨터 -> 로봇 : 수신 => 'Recv_ID', 'Recv_CMD', 'Recv_Length', Recv_Task, 'Check_Sum'
                                            //n_mt_master_or_user, wMOTION_MT_MASTER(0), wMOTION_MT_USER(1)

                                            if (nLen == 1)
                                            {
                                                string strFolder;

                                                // Option 0 selects master/ and any other value
                                                // selects user/. The raw option byte is echoed as
                                                // the first byte of the reply.
                                                if (pData[0] == 0)
                                                    strFolder = "/master/";
                                                else
                                                    strFolder = "/user/";

                                                // Lists only the files directly in the folder under
                                                // m_strOrgPath. A missing folder gets a
                                                // PROCESS_FAILED ack instead of a list.
                                                DirectoryInfo di = new DirectoryInfo(m_strOrgPath + strFolder);

                                                if (di.Exists)
                                                {
                                                    // The reply size is 3 + count × 51 bytes, so three
                                                    // files give 3 + 153 = 156 bytes.
                                                    int nFileCnt = 0;

                                                    foreach (FileInfo fi in di.GetFiles("*.*"))
                                                    { nFileCnt++; }

                                                    // 파일갯수 + 파일리스트 버퍼를 만들어서, 패킷 전송 
                                                    byte[] pRaw = new byte[1 + 2 + nFileCnt * _SIZE_FILENAME];

                                                    int k = 0;

                                                    pRaw[k++] = pData[0];				// 1
                                                    // The file count goes out big-endian in two bytes,
                                                    // so only the low 16 bits of the count are sent.
                                                    pRaw[k++] = (byte)((nFileCnt >> 8) & 0xFF);
                                                    pRaw[k++] = (byte)((nFileCnt >> 0) & 0xFF);

                                                    foreach (FileInfo fi in di.GetFiles("*.*"))
                                                    {
                                                        byte[] ascii;
                                                        ascii = System.Text.Encoding.Default.GetBytes(fi.Name);

                                                        int i;
                                                        // Each name fills exactly 51 bytes: up to 50 encoded
                                                        // bytes followed by NUL padding. The last byte is
                                                        // always zero, so a longer name is cut to its first
                                                        // 50 bytes.
                                                        for (i = 0; i < _SIZE_FILENAME; i++)
                                                        {
                                                            if (i >= _SIZE_FILENAME - 1)
                                                                pRaw[k++] = (byte)(0);
                                                            else
                                                            {
                                                                if (i >= ascii.Length)
                                                                    pRaw[k++] = (byte)(0);
                                                                else
                                                                    pRaw[k++] = ascii[i];
                                                            }
                                                        }

                                                        ascii = null;
                                                    }

                                                    // Here k equals the full buffer length, since every
                                                    // slot was written.
                                                    drsock_server_send_data(nCmd, k, pRaw);
                                                    pRaw = null;
                                                }
                                                else
                                                {
                                                    drsock_server_send_ack(nCmd, _RET_PROCESS_FAILED);
                                                }
                                            }
                                            else
                                            {
                                                // A list request whose payload is not exactly one
                                                // byte gets a PROCESS_FAILED ack.
                                                drsock_server_send_ack(nCmd, _RET_PROCESS_FAILED);
                                            }
                                        }
                                        break;

                                    case 50:           // _CMD_FILE_DNLOAD
                                        {
                                            // #define _ACK_FILE_DNLOAD						0x32						// 파일 받기
                                            // 	- GUI 컴퓨터 -> 로봇 : 수신 => 'Recv_ID', 'Recv_CMD', 'Recv_Length', Recv_File, 'Check_Sum' 

                                            //n_mt_master_or_user에 에 option값 0은 master, 1은 user파일을 나타냄
                                            //option값을 송신의 data에 넣음

                                            //Sending option ::: 0x00 - Master, 0x01 - User

                                            if (nLen > 1 + _SIZE_FILENAME)
                                            {
                                                int nDataLen;
                                                // Payload layout: option (1), current file index
                                                // (2), file count (2), name (51), then the file
                                                // bytes. The data length is what remains after those
                                                // 56 header bytes, so a 1,000-byte file arrives with
                                                // nLen 1056.
                                                nDataLen = nLen - (5 + _SIZE_FILENAME);

                                                int i;
                                                i = 0;

                                                int nOption;
                                                nOption = pData[i++];
                                                // The index and count bytes are skipped. Each file
                                                // is stored on its own, and the server keeps no
                                                // state across a multi-file transfer.
                                                i += 4;  // current file, file count

                                                // Only options 0 and 1 are accepted; any other value
                                                // gets a PROCESS_FAILED ack.
                                                if (nOption == 0 || nOption == 1)
                                                {
                                                    string sFile;
                                                    sFile = System.Text.Encoding.Default.GetString(pData, i, _SIZE_FILENAME);
                                                    i += _SIZE_FILENAME;

                                                    byte[] pRaw;
                                                    pRaw = new byte[nDataLen];
                                                    Array.Copy(pData, i, pRaw, 0, nDataLen);

                                                    string pdir;

                                                    if (nOption == 0)
                                                        pdir = "master/";
                                                    else
                                                        pdir = "user/";

                                                    // These relative folder names resolve against the
                                                    // process's current directory at the time of the
                                                    // write, not against m_strOrgPath. The folder is
                                                    // created on demand.
                                                    DirectoryInfo di = new DirectoryInfo(pdir);

                                                    if (!di.Exists)
                                                        di.Create();

                                                    string sFileName = pdir + sFile.Trim('\0');

                                                    // The trimmed name is written only when it stays
                                                    // inside the folder. Otherwise the ack reports
                                                    // PROCESS_FAILED and nothing is written.
                                                    if (IsPathInsideDirectory(pdir, sFile.Trim('\0')))
                                                    {
                                                        // FileMode.Create replaces an existing file of the
                                                        // same name, and a PROCESS_END ack then confirms the
                                                        // write.
                                                        FileStream stream = new FileStream(sFileName, FileMode.Create);
                                                        stream.Write(pRaw, 0, nDataLen);
                                                        stream.Close();

                                                        drsock_server_send_ack(nCmd, _RET_PROCESS_END);
                                                    }
                                                    else
                                                    {
                                                        drsock_server_send_ack(nCmd, _RET_PROCESS_FAILED);
                                                    }
                                                }
                                                else
                                                {
                                                    drsock_server_send_ack(nCmd, _RET_PROCESS_FAILED);
                                                }
                                            }
                                            else
                                            {
                                                drsock_server_send_ack(nCmd, _RET_PROCESS_FAILED);
                                            }

                                        }
                                        break;
                                    case 51:           // _CMD_FILE_UPLOAD
                                        {
                                            // #define _ACK_FILE_UPLOAD						0x33						// 파일 보내기
                                            // 	- GUI 컴퓨터 -> 로봇 : 수신 => 'Recv_ID', 'Recv_CMD', 'Recv_Length', Recv_Task, 'Check_Sum'
                                            //                                                           n_mt_master_or_user
                                            if (nLen == 1 + _SIZE_FILENAME)
                                            {
                                                // The request payload must be exactly the option
                                                // byte plus the 51-byte name; any other length gets
                                                // no reply at all.
                                                FileStream stream = null;
                                                string filePath = "";
                                                byte[] byteArrayData;

                                                //n_mt_master_or_user에 에 option값 0은 master, 1은 user파일을 나타냄
                                                //option값을 송신의 data에 넣음

                                                //Sending option ::: 0x00 - Master, 0x01 - User
                                                string strFolder;

                                                // Nonzero selects user/ and zero selects master/,
                                                // the same split as the list handler.
                                                if (pData[0] != 0)
                                                    strFolder = "/user/";
                                                else
                                                    strFolder = "/master/";


                                                string sFile = System.Text.Encoding.Default.GetString(pData, 1, _SIZE_FILENAME).Trim('\0');
                                                filePath = m_strOrgPath + strFolder + sFile;

                                                FileInfo fileInfo = new FileInfo(filePath);

                                                // The file must exist and its name must stay inside
                                                // the chosen folder; otherwise a PROCESS_FAILED ack
                                                // is sent.
                                                if (fileInfo.Exists && IsPathInsideDirectory(m_strOrgPath + strFolder, sFile))
                                                {
                                                    stream = fileInfo.OpenRead();
                                                    byteArrayData = new byte[stream.Length];
                                                    stream.Read(byteArrayData, 0, byteArrayData.Length);
                                                    stream.Close();

                                                    byte[] buffer;
                                                    // Reply payload: the request's option and name bytes
                                                    // copied back, then the file contents. A 1,000-byte
                                                    // file gives 1 + 51 + 1000 = 1052 bytes, the shape
                                                    // that ThreadClient's case 51 splits.
                                                    buffer = new byte[1 + _SIZE_FILENAME + byteArrayData.Length];

                                                    Array.Copy(pData, 0, buffer, 0, 1 + _SIZE_FILENAME);
                                                    // Index 51 is the last byte of the echoed name
                                                    // field, so this forces that field to end in NUL.
                                                    buffer[_SIZE_FILENAME] = (byte)(0); // 옵션

                                                    Array.Copy(byteArrayData, 0, buffer, 1 + _SIZE_FILENAME, byteArrayData.Length);
                                                    drsock_server_send_data(nCmd, 1 + _SIZE_FILENAME + byteArrayData.Length, buffer);

                                                    buffer = null;
                                                    byteArrayData = null;
                                                }
                                                else
                                                {
                                                    drsock_server_send_ack(nCmd, _RET_PROCESS_FAILED);
                                                }
                                            }
                                        }
                                        break;

                                }

                                // Every command that reaches the authenticated branch advances the
                                // sequence, whether it is recognised or not.
                                m_nServer_Seq++;
                            }
                        }
                    }
                }

                m_bThread_Server = false;
            }
            catch
            {
                // Any exception ends the thread with the flag cleared, including the one thrown
                // when drsock_server_stop ends a pending accept.
                m_bThread_Server = false;
            }
            return;
        }
        #endregion

        #region 로봇 클라이언트 관련
        /// <summary>
        /// Returns the directory captured at construction.
        /// </summary>
        public string drsock_client_get_application_path()
        {
            return m_strOrgPath;
        }

        public bool drsock_client_thread_started()
        {
            return m_bThread_Client;
        }

        public int drsock_client_packet_status()
        {
            return m_nProcess_Client;
        }

        /// <summary>
        /// Unknown codes map to a fixed fallback string instead of throwing.
        /// </summary>
        public static string drsock_client_packet_status_tostring(int nPacketStat)
        {
            switch (nPacketStat)
            {
                case _RET_RECEIVE_OK:
                    return "Receive OK";

                case _RET_PROCESS_END:
                    return "Process End";

                case _RET_PROCESS_FAILED:
                    return "Process Failed";

                case _RET_CHECKSUM_ERROR:
                    return "Check Sum Error";

                case _RET_TIME_OUT_ERROR:
                    return "Time Out Error";

                case _RET_LENGTH_ERROR:
                    return "Length Error";

                default:
                    return "Unknown Status";
            }
        }

        public bool drsock_client_is_auth()
        {
            return m_bClientAuth;
        }

        public int drsock_client_seq()
        {
            return m_nClient_Seq;
        }

        /// <summary>
        /// Returns false when no TcpClient exists, otherwise TcpClient.Connected. That property
        /// reflects the most recent socket operation, so a silent drop shows up only after a read
        /// or write fails.
        /// </summary>
        public bool drsock_client_connected()
        {
            if (m_tcpClient == null)
                return _RESULT_FAIL;

            return m_tcpClient.Connected;
        }

        /// <summary>
        /// Formats four octets as dotted text and calls the string overload; the frame ID stays
        /// whatever m_nClientId already holds.
        /// </summary>
        public bool drsock_client_connect(int nIp_A, int nIp_B, int nIp_C, int nIp_D, int nPort)
        {
            string strIp = nIp_A.ToString() + "." + nIp_B.ToString() + "." + nIp_C.ToString() + "." + nIp_D.ToString();
            return drsock_client_connect(strIp, nPort);
        }

        /// <summary>
        /// Same as above, but also replaces the frame ID used for sending and for matching replies.
        /// </summary>
        public bool drsock_client_connect(int nIp_A, int nIp_B, int nIp_C, int nIp_D, int nPort, int nId)
        {
            string strIp = nIp_A.ToString() + "." + nIp_B.ToString() + "." + nIp_C.ToString() + "." + nIp_D.ToString();
            return drsock_client_connect(strIp, nPort, nId);
        }

        /// <summary>
        /// Closes any previous connection first. If the connect fails, the new TcpClient is closed
        /// and set to null, so drsock_client_connected returns false and no thread starts.
        /// </summary>
        public bool drsock_client_connect(string strIP, int nPort)
        {
            try
            {
                drsock_client_disconnect();

                m_tcpClient = new TcpClient();
                try
                {
                    // The IP and port are stored only after Connect succeeds. The port later
                    // chooses task/ or motion/ in ThreadClient.
                    m_tcpClient.Connect(strIP, nPort);
                    m_nCurrentPort = nPort;
                    m_strCurrentIp = strIP;
                }
                catch
                {
                    m_tcpClient.Close();
                    m_tcpClient = null;
                    return _RESULT_FAIL;
                }

                // The thread is created before the streams but started only after them, because
                // ThreadClient reads from m_brClient_inData immediately.
                m_thClient = new Thread(new ThreadStart(ThreadClient));

                m_streamClient = m_tcpClient.GetStream();
                m_bwClient_outData = new BinaryWriter(new BufferedStream(m_tcpClient.GetStream()));
                m_brClient_inData = new BinaryReader(new BufferedStream(m_tcpClient.GetStream()));

                m_thClient.Start();

                // Returns the live connection state rather than a constant, so a link that dropped
                // at once reports false.
                return drsock_client_connected();
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        public bool drsock_client_connect(string strIP, int nPort, int nId)
        {
            try
            {
                // The ID is changed before the old connection closes, so it applies to the new
                // link's frames in both directions.
                m_nClientId = nId;

                drsock_client_disconnect();

                m_tcpClient = new TcpClient();
                try
                {
                    m_tcpClient.Connect(strIP, nPort);
                    m_nCurrentPort = nPort;
                    m_strCurrentIp = strIP;
                }
                catch
                {
                    m_tcpClient.Close();
                    m_tcpClient = null;
                    return _RESULT_FAIL;
                }

                m_thClient = new Thread(new ThreadStart(ThreadClient));

                m_streamClient = m_tcpClient.GetStream();
                m_bwClient_outData = new BinaryWriter(new BufferedStream(m_tcpClient.GetStream()));
                m_brClient_inData = new BinaryReader(new BufferedStream(m_tcpClient.GetStream()));

                m_thClient.Start();

                return drsock_client_connected();
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Closes the reader, the writer, the raw stream and the client, then sets the client to
        /// null. The client thread blocked in ReadByte gets an exception, sees
        /// drsock_client_connected return false and exits. Returns false if no connection existed
        /// or closing threw.
        /// </summary>
        public bool drsock_client_disconnect()
        {
            try
            {
                if (drsock_client_connected() == _RESULT_FAIL)
                    return _RESULT_FAIL;

                m_brClient_inData.Close();
                m_bwClient_outData.Close();

                m_streamClient.Close();
                m_tcpClient.Close();

                // Setting the client to null is what makes drsock_client_connected report false
                // from now on.
                m_tcpClient = null;

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Same buffered write and flush as the server side. Returns false when not connected or
        /// when the write throws.
        /// </summary>
        public bool drsock_client_send(byte[] byteData)
        {
            try
            {
                if (drsock_client_connected() == _RESULT_FAIL)
                    return _RESULT_FAIL;

                if (drsock_client_connected() == _RESULT_OK)
                    m_bwClient_outData.Write(byteData);

                if (drsock_client_connected() == _RESULT_OK)
                    m_bwClient_outData.Flush();

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Returns 0 for a failed read as well as for a real zero byte. On failure the client is
        /// closed so the caller's next connection check fails; Close is skipped if m_tcpClient is
        /// already null.
        /// </summary>
        public Byte drsock_client_get_byte()
        {
            try
            {
                if (drsock_client_connected() == _RESULT_OK)
                    return m_brClient_inData.ReadByte();
                else
                    return 0;
            }
            catch { m_tcpClient?.Close(); return 0; }           // the peer closed or the connection broke
        }

        /// <summary>
        /// Reads two bytes big-endian, so 0x01 0x2C gives 300. A failed read yields zeros from
        /// drsock_client_get_bytes, and the connection check then turns the result into 0.
        /// </summary>
        public int drsock_client_get_int16()
        {
            int nData;
            byte[] temp = drsock_client_get_bytes(2);

            nData = (temp[0] << 8);
            nData += temp[1];

            if (drsock_client_connected() == _RESULT_OK)
                return nData;
            else
                return 0;
        }

        /// <summary>
        /// Reads four bytes big-endian, so 00 00 00 08 gives 8, the length ThreadClient expects for
        /// a time reply.
        /// </summary>
        public int drsock_client_get_int32()
        {
            int nData;
            byte[] temp = drsock_client_get_bytes(4);

            nData = (temp[0] << 24);
            nData += (temp[1] << 16);
            nData += (temp[2] << 8);
            nData += (temp[3]);

            if (drsock_client_connected() == _RESULT_OK)
                return nData;
            else
                return 0;
        }

        /// <summary>
        /// On an exception this returns a zero-filled array of the requested size. Callers never
        /// see null and must rely on the connection check to notice the failure.
        /// </summary>
        public byte[] drsock_client_get_bytes(int nSize)
        {
            try
            {
                return m_brClient_inData.ReadBytes(nSize);
            }
            catch { return new byte[nSize]; }
        }

        /// <summary>
        /// Client frames match the server layout, except that the ID byte comes from m_nClientId.
        /// With the default 0xC0 and command 0x62 the checksum is 0xC0 ^ 0x62 = 0xA2, masked to
        /// 0x22.
        /// </summary>
        public void drsock_client_send_command(int nCommand)
        {
            int i, k;
            int nDataSize = 0;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(m_nClientId & 0xFF);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_client_send(byteArrayData);
        }

        /// <summary>
        /// One-byte payload variant, used by the file list request and the folder delete request.
        /// </summary>
        public void drsock_client_send_1_data(int nCommand, byte byteOneData)
        {
            int i, k;
            int nDataSize = 1;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(m_nClientId & 0xFF);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);
            byteArrayData[k++] = (byte)(byteOneData & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_client_send(byteArrayData);
        }

        public void drsock_client_send_2_data(int nCommand, byte byteData1, byte byteData2)
        {
            int i, k;
            int nDataSize = 2;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(m_nClientId & 0xFF);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);
            byteArrayData[k++] = (byte)(byteData1 & 0xFF);
            byteArrayData[k++] = (byte)(byteData2 & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_client_send(byteArrayData);
        }

        public void drsock_client_send_3_data(int nCommand, byte byteData1, byte byteData2, byte byteData3)
        {
            int i, k;
            int nDataSize = 3;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(m_nClientId & 0xFF);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);
            byteArrayData[k++] = (byte)(byteData1 & 0xFF);
            byteArrayData[k++] = (byte)(byteData2 & 0xFF);
            byteArrayData[k++] = (byte)(byteData3 & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_client_send(byteArrayData);
        }

        public void drsock_client_send_4_data(int nCommand, byte byteData1, byte byteData2, byte byteData3, byte byteData4)
        {
            int i, k;
            int nDataSize = 4;
            int nFullSize = nDataSize + 8;
            byte[] byteArrayData = new byte[nFullSize];

            k = 0;
            byteArrayData[k++] = (byte)(0xFF);
            byteArrayData[k++] = (byte)(m_nClientId & 0xFF);
            byteArrayData[k++] = (byte)(nCommand & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 24) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 16) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize >> 8) & 0xFF);
            byteArrayData[k++] = (byte)((nDataSize) & 0xFF);
            byteArrayData[k++] = (byte)(byteData1 & 0xFF);
            byteArrayData[k++] = (byte)(byteData2 & 0xFF);
            byteArrayData[k++] = (byte)(byteData3 & 0xFF);
            byteArrayData[k++] = (byte)(byteData4 & 0xFF);

            byte byteChksum = byteArrayData[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= byteArrayData[i];
            }
            byteArrayData[k++] = (byte)(byteChksum & 0x7F);

            drsock_client_send(byteArrayData);
        }

        /// <summary>
        /// General builder used by every request with a variable payload and by the serial methods.
        /// It copies only the first nSize bytes, so the 256-byte serial buffers send just their
        /// filled prefix.
        /// </summary>
        public void drsock_client_send_data(int nCommand, int nSize, byte[] byteArrayData)
        {
            int i, k;
            int nFullSize = nSize + 8;
            byte[] txed_packet = new byte[nFullSize];

            k = 0;
            txed_packet[k++] = (byte)(0xFF);
            txed_packet[k++] = (byte)(m_nClientId & 0xFF);
            txed_packet[k++] = (byte)(nCommand & 0xFF);
            txed_packet[k++] = (byte)((nSize >> 24) & 0xFF);
            txed_packet[k++] = (byte)((nSize >> 16) & 0xFF);
            txed_packet[k++] = (byte)((nSize >> 8) & 0xFF);
            txed_packet[k++] = (byte)((nSize) & 0xFF);

            for (i = 0; i < nSize; i++)
            {
                txed_packet[k++] = (byte)(byteArrayData[i] & 0xFF);
            }

            byte byteChksum = txed_packet[1];
            for (i = 2; i < nFullSize - 1; i++)
            {
                byteChksum ^= txed_packet[i];
            }
            txed_packet[k++] = (byte)(byteChksum & 0x7F);

            drsock_client_send(txed_packet);
        }

        /// <summary>
        /// Returns true while no frame has been counted since the last drsock_client_set_busy.
        /// Returns false once one has, or when not connected.
        /// </summary>
        public bool drsock_client_is_busy()
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            // Any counted frame ends the busy state, including an unrelated or unrecognised reply.
            if (m_nClient_Seq_Back == m_nClient_Seq)
                return _RESULT_OK;
            else
                return _RESULT_FAIL;
        }

        /// <summary>
        /// Waits with the default budget held in _WAIT_TIMER.
        /// </summary>
        public bool drsock_client_wait()
        {
            return drsock_client_wait(_WAIT_TIMER);
        }

        /// <summary>
        /// Polls until one of three things happens: ThreadClient counts a frame after the last
        /// set_busy (returns true), the budget runs out (false) or the link drops (false). DoEvents
        /// keeps a UI-thread caller responsive while it polls. The call must follow a request made
        /// through a method that calls set_busy; otherwise a frame counted earlier can end the wait
        /// at once.
        /// </summary>
        public bool drsock_client_wait(int nMilliSeconds)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // The timer slot is static and shared by every instance, so concurrent waits use
                // the same start reading.
                CdrDaldarexTimer.TimerSet(_TID_WAIT_TIMER);

                bool bResult = _RESULT_FAIL;
                while (drsock_client_connected() == _RESULT_OK)
                {
                    if (drsock_client_is_busy() == _RESULT_FAIL)
                    {
                        bResult = _RESULT_OK;
                        break;
                    }

                    // Timer returns the difference between the current reading and the one
                    // TimerSet stored, and the loop gives up once that difference exceeds
                    // nMilliSeconds.
                    if (CdrDaldarexTimer.Timer(_TID_WAIT_TIMER) > nMilliSeconds)
                    {
                        break;
                    }

                    Application.DoEvents();
                }


                return bResult;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// The counts come from the last 0x31 reply for that folder; 0 picks master and any other
        /// value picks user.
        /// </summary>
        public int drsock_client_get_FileList_Count(int nMaster_User)
        {
            if (nMaster_User == 0)
                return m_nFileList_master;
            else
                return m_nFileList_user;
        }

        /// <summary>
        /// Returns the 51-byte slot decoded with the default encoding, trailing NULs included.
        /// Returns null when the index is at or past the count. Index 2, for example, reads bytes
        /// 102 to 152 of the stored list.
        /// </summary>
        public string drsock_client_get_FileList(int nMaster_User, int nFileIndex)
        {
            byte[] buffer = new byte[_SIZE_FILENAME];

            int nMax;
            if (nMaster_User == 0)
                nMax = m_nFileList_master;
            else
                nMax = m_nFileList_user;

            if (nFileIndex < nMax)
            {
                if (nMaster_User == 0)
                    Array.Copy(m_pbyteFileList_master, nFileIndex * _SIZE_FILENAME, buffer, 0, _SIZE_FILENAME);
                else
                    Array.Copy(m_pbyteFileList_user, nFileIndex * _SIZE_FILENAME, buffer, 0, _SIZE_FILENAME);

                return System.Text.Encoding.Default.GetString(buffer);
            }
            else
            {
                return null;
            }
        }

        public bool drsock_client_get_is_playing()
        {
            return m_bPlaying;
        }

        public int drsock_client_get_time_sec()
        {
            return m_nTimeSec;
        }

        public int drsock_client_get_time_usec()
        {
            return m_nTimeUSec;
        }

        public int drsock_client_get_battery_robot()
        {
            return m_nRobotBatt;
        }

        public int drsock_client_get_battery_MID()
        {
            return m_nMIDBatt;
        }


        public int drsock_client_get_remocon_length()
        {
            return m_nRmcLength;
        }

        public int drsock_client_get_remocon_data()
        {
            return m_nRmcData;
        }

        /// <summary>
        /// Snapshots the sequence counter. Every request_* method calls this before sending, so the
        /// next counted frame can be read as its reply.
        /// </summary>
        public void drsock_client_set_busy()
        {
            m_nClient_Seq_Back = m_nClient_Seq;
        }


        /// <summary>
        /// Switches ThreadClient between parsing replies into the typed fields and capturing them
        /// raw for drsock_client_get_packetdata.
        /// </summary>
        public void drsock_client_set_IgnoreParser(bool bIgnore)
        {
            m_bIgnoreParser = bIgnore;
        }

        public bool drsock_client_get_IgnoreParser()
        {
            return m_bIgnoreParser;
        }

        /// <summary>
        /// Returns a copy of the last raw capture. Returns false before any capture, or when the
        /// stored data is missing because the payload length did not match. A zero-length capture
        /// returns true with pbyteData null.
        /// </summary>
        public bool drsock_client_get_packetdata(out int nCmd, out int nLength, out byte[] pbyteData)
        {
            bool bResult = false;

            nCmd = m_nPacket_Cmd;
            nLength = m_nPacket_Length;
            pbyteData = null;

            if (nCmd < 0)
                return _RESULT_FAIL;

            if (nLength < 0)
                return _RESULT_FAIL;

            if (nLength == 0)
                return _RESULT_OK;

            if (m_pbytePacketData != null)
            {
                if (nLength == m_pbytePacketData.Length)
                {
                    pbyteData = new byte[m_pbytePacketData.Length];
                    Array.Copy(m_pbytePacketData, pbyteData, m_pbytePacketData.Length);
                    bResult = _RESULT_OK;
                }
            }

            return bResult;
        }


        /// <summary>
        /// Sends command 113 with a 42-byte payload: the ID in bytes 0–20 and the password in bytes
        /// 21–41. Each is encoded with the default encoding, NUL padded and cut at 21 bytes, which
        /// is the layout the server side expects. The result arrives later through ThreadClient's
        /// 0x71 case into m_bClientAuth.
        /// </summary>
        public bool drsock_client_request_auth(string strID, string strPassWord)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();

                int i;
                int nSizeID = 21;
                int nSizePW = 21;
                int nSizeFull = nSizeID + nSizePW;
                byte[] byteArrayData = new byte[nSizeFull];

                for (i = 0; i < nSizeFull; i++)
                {
                    byteArrayData[i] = (byte)(0);
                }

                byte[] ascii = System.Text.Encoding.Default.GetBytes(strID);

                for (i = 0; i < ascii.Length; i++)
                {
                    if (i > nSizeID - 1)
                        break;
                    byteArrayData[i] = ascii[i];
                }

                ascii = System.Text.Encoding.Default.GetBytes(strPassWord);

                for (i = 0; i < ascii.Length; i++)
                {
                    if (i > nSizePW - 1)
                        break;
                    byteArrayData[i + nSizeID] = ascii[i];
                }

                drsock_client_send_data(113, nSizeFull, byteArrayData);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }

        }

        /// <summary>
        /// A heartbeat is an empty frame with command 241. ThreadClient treats a 0xF1 reply with
        /// zero length as RECEIVE_OK.
        /// </summary>
        public bool drsock_client_request_heartbeat()
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(241);
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends a 52-byte payload: the folder option, then the task name in bytes 1–51, up to 51
        /// bytes with no guaranteed NUL. It uses command 0x40, the same command as the motion play
        /// requests, which differ only in payload length.
        /// </summary>
        public bool drsock_client_request_task_play(int nMaster_or_User, string strTaskFileName)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();

                int i;
                int nSize = 1 + _SIZE_FILENAME;
                byte[] byteArrayData = new byte[nSize];

                for (i = 0; i < nSize; i++)
                {
                    byteArrayData[i] = (byte)(0);
                }

                byteArrayData[0] = (byte)(nMaster_or_User & 0xFF);

                byte[] ascii = System.Text.Encoding.Default.GetBytes(strTaskFileName);

                for (i = 0; i < ascii.Length; i++)
                {
                    if (i >= nSize - 1)
                        break;
                    byteArrayData[i + 1] = ascii[i];
                }

                drsock_client_send_data(0x40, nSize, byteArrayData);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Uses the same 0x41 command as drsock_client_request_motion_is_playing; the reply's
        /// single byte becomes m_bPlaying.
        /// </summary>
        public bool drsock_client_request_task_is_playing()
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x41);
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Uses the same 0x42 command as drsock_client_request_motion_stop.
        /// </summary>
        public bool drsock_client_request_task_stop()
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x42);
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Builds the 60-byte timed play payload with a zero start time. The option sits at byte 0
        /// and the name in bytes 1–51, with byte 51 forced to NUL. Four zero second bytes follow at
        /// 52–55 and four zero microsecond bytes at 56–59.
        /// </summary>
        public bool drsock_client_request_motion_play(int nMaster_or_User, string strMotionFileName)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();

                int i;
                int nSize = 60;
                byte[] byteArrayData = new byte[nSize];

                for (i = 0; i < nSize; i++)
                {
                    byteArrayData[i] = (byte)(0);
                }

                byteArrayData[0] = (byte)(nMaster_or_User & 0xFF);

                byte[] ascii = System.Text.Encoding.Default.GetBytes(strMotionFileName);

                for (i = 0; i < ascii.Length; i++)
                {
                    if (i >= _SIZE_FILENAME - 1)
                        break;
                    byteArrayData[i + 1] = ascii[i];
                }

                // Index 51 ends the name field, so the field always ends in a terminating zero;
                // the copy above already stops at 50 bytes.
                byteArrayData[_SIZE_FILENAME] = (byte)(0);

                byte[] byteArrayHigh = new byte[] { 0x00, 0x00, 0x00, 0x00 };
                byte[] byteArrayLow = new byte[] { 0x00, 0x00, 0x00, 0x00 };

                Array.Copy(byteArrayHigh, 0, byteArrayData, 1 + _SIZE_FILENAME, 4);
                Array.Copy(byteArrayLow, 0, byteArrayData, 5 + _SIZE_FILENAME, 4);

                drsock_client_send_data(0x40, nSize, byteArrayData);
                
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Same 60-byte layout as the untimed overload, but bytes 52–59 carry a start time. That
        /// time is dtTime plus nAddMillisecond, split into whole Unix seconds and the microsecond
        /// remainder, both big-endian.
        /// </summary>
        public bool drsock_client_request_motion_play(int nMaster_or_User, string strMotionFileName, DateTime dtTime, int nAddMillisecond)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();

                int i;
                int nSize = 60;
                byte[] byteArrayData = new byte[nSize];

                for (i = 0; i < nSize; i++)
                {
                    byteArrayData[i] = (byte)(0);
                }

                byteArrayData[0] = (byte)(nMaster_or_User & 0xFF);

                byte[] ascii = System.Text.Encoding.Default.GetBytes(strMotionFileName);

                for (i = 0; i < ascii.Length; i++)
                {
                    if (i >= _SIZE_FILENAME - 1)
                        break;
                    byteArrayData[i + 1] = ascii[i];
                }

                byteArrayData[_SIZE_FILENAME] = (byte)(0);

                dtTime = dtTime.AddMilliseconds(nAddMillisecond);

                // ToFileTime gives UTC-based 100-nanosecond units counted from the start of 1601.
                Int64 nTime = dtTime.ToFileTime();

                // Dividing by 10,000,000 gives whole seconds since 1601, and the subtraction moves
                // the origin to 1970. Example: a time 2.5 s after the 1970 origin gives 2 here and
                // 500,000 below.
                Int64 nHighTime = nTime / 10000000 - 11644473600;
                // Dividing by 10 gives microseconds, and taking the remainder modulo one million
                // keeps only the fraction of the current second, 0 to 999,999.
                Int64 nLowTime = (nTime / 10) % 1000000;

                byte[] byteArrayHigh = new byte[4];
                byte[] byteArrayLow = new byte[4];

                // Only the low 32 bits of the seconds go out.
                byteArrayHigh[0] = (byte)((nHighTime >> 24) & 0xFF);
                byteArrayHigh[1] = (byte)((nHighTime >> 16) & 0xFF);
                byteArrayHigh[2] = (byte)((nHighTime >> 8) & 0xFF);
                byteArrayHigh[3] = (byte)((nHighTime) & 0xFF);

                byteArrayLow[0] = (byte)((nLowTime >> 24) & 0xFF);
                byteArrayLow[1] = (byte)((nLowTime >> 16) & 0xFF);
                byteArrayLow[2] = (byte)((nLowTime >> 8) & 0xFF);
                byteArrayLow[3] = (byte)((nLowTime) & 0xFF);

                Array.Copy(byteArrayHigh, 0, byteArrayData, 1 + _SIZE_FILENAME, 4);
                Array.Copy(byteArrayLow, 0, byteArrayData, 5 + _SIZE_FILENAME, 4);

                drsock_client_send_data(0x40, nSize, byteArrayData);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        public bool drsock_client_request_motion_is_playing()
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x41);
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        public bool drsock_client_request_motion_stop()
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x42);
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }


        /// <summary>
        /// Sends a one-byte request with command 0x31 carrying the folder option. The reply fills
        /// the master list or the user list, depending on its first byte.
        /// </summary>
        public bool drsock_client_request_filelist(int nMaster_or_User)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_1_data(0x31, (byte)(nMaster_or_User & 0xFF));

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Reads a local file whole and sends it as command 0x32 with the option, current index 0,
        /// file count 1 and the robot-side name. Returns false for an option other than 0 or 1, a
        /// null path or name, an empty name, or a missing local file. A true return means the frame
        /// was handed to drsock_client_send, not that the robot confirmed it.
        /// </summary>
        public bool drsock_client_request_file_download(int n_0_Master_or_1_User, string strFile_Path_Name_Exe_in_PC, string strFileName_in_Robot)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                if (n_0_Master_or_1_User < 0 || n_0_Master_or_1_User > 1)
                    return _RESULT_FAIL;

                if (strFileName_in_Robot == null)
                    return _RESULT_FAIL;

                if (strFile_Path_Name_Exe_in_PC == null)
                    return _RESULT_FAIL;

                if (strFileName_in_Robot.Length <= 0)
                    return _RESULT_FAIL;

                // Busy is marked only after the argument checks, so a rejected call leaves the
                // previous sequence snapshot intact.
                drsock_client_set_busy();

				bool bResult = _RESULT_OK;
                FileStream stream = null;
                byte[] byteArrayData;
                byte[] byteArrayData_Send;

                FileInfo fileInfo = new FileInfo(strFile_Path_Name_Exe_in_PC);

                if (fileInfo.Exists)
                {
                    stream = fileInfo.OpenRead();
                    byteArrayData = new byte[stream.Length];
                    stream.Read(byteArrayData, 0, byteArrayData.Length);
                    stream.Close();

                    // The payload is 5 header bytes, 51 name bytes and the file. A 1,000-byte file
                    // gives a 1,056-byte payload and a 1,064-byte frame.
                    byteArrayData_Send = new byte[5 + _SIZE_FILENAME + byteArrayData.Length];

                    byte[] ascii = System.Text.Encoding.Default.GetBytes(strFileName_in_Robot);

                    byteArrayData_Send[0] = (byte)(n_0_Master_or_1_User & 0xFF);					// 옵션
                    byteArrayData_Send[1] = (byte)(0);												// 현재 전송할 파일
                    byteArrayData_Send[2] = (byte)(0);												// 현재 전송할 파일
                    byteArrayData_Send[3] = (byte)(0);												// 전체 파일 갯수
                    byteArrayData_Send[4] = (byte)(1);												// 전체 파일 갯수

                    // Names of 51 bytes or more are cut to 50, so the field keeps a trailing zero.
                    int nCopy_Length;
                    // Filename 준비
                    if (ascii.Length >= _SIZE_FILENAME)
                        nCopy_Length = _SIZE_FILENAME - 1;
                    else
                        nCopy_Length = ascii.Length;

                    Array.Copy(ascii, 0, byteArrayData_Send, 5, nCopy_Length);

                    // Index 55 (5 + 51 − 1) is the last name byte, and it is forced to zero
                    // whatever was copied.
                    byteArrayData_Send[4 + _SIZE_FILENAME] = (byte)(0);							// 옵션

                    Array.Copy(byteArrayData, 0, byteArrayData_Send, 5 + _SIZE_FILENAME, byteArrayData.Length);

                    drsock_client_send_data(0x32, 5 + _SIZE_FILENAME + byteArrayData.Length, byteArrayData_Send);
                    byteArrayData_Send = null;
                    byteArrayData = null;
                }
                else
                {
                    bResult = _RESULT_FAIL;
                }

                return bResult;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Multi-file variant: the caller supplies the current index and the total count, each sent
        /// big-endian in two bytes, so values above 65,535 lose their high bits. The server skips
        /// both fields, so each call still stores exactly one file.
        /// </summary>
        public bool drsock_client_request_file_download(int n_0_Master_or_1_User, int nIndexCurrFile, int nNumTotalFile, string strFile_Path_Name_Exe_in_PC, string strFileName_in_Robot)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                if (n_0_Master_or_1_User < 0 || n_0_Master_or_1_User > 1)
                    return _RESULT_FAIL;

                if (strFileName_in_Robot == null)
                    return _RESULT_FAIL;

                if (strFile_Path_Name_Exe_in_PC == null)
                    return _RESULT_FAIL;

                if (strFileName_in_Robot.Length <= 0)
                    return _RESULT_FAIL;

                drsock_client_set_busy();

				bool bResult = _RESULT_OK;
                FileStream stream = null;
                byte[] byteArrayData;
                byte[] byteArrayData_Send;

                FileInfo fileInfo = new FileInfo(strFile_Path_Name_Exe_in_PC);

                if (fileInfo.Exists)
                {
                    stream = fileInfo.OpenRead();
                    byteArrayData = new byte[stream.Length];
                    stream.Read(byteArrayData, 0, byteArrayData.Length);
                    stream.Close();

                    byteArrayData_Send = new byte[5 + _SIZE_FILENAME + byteArrayData.Length];

                    byte[] ascii = System.Text.Encoding.Default.GetBytes(strFileName_in_Robot);

                    byteArrayData_Send[0] = (byte)(n_0_Master_or_1_User & 0xFF);					// 옵션
                    byteArrayData_Send[1] = (byte)((nIndexCurrFile >> 8) & 0xFF);					// 현재 전송할 파일
                    byteArrayData_Send[2] = (byte)((nIndexCurrFile >> 0) & 0xFF);					// 현재 전송할 파일
                    byteArrayData_Send[3] = (byte)((nNumTotalFile >> 8) & 0xFF);					// 전체 파일 갯수
                    byteArrayData_Send[4] = (byte)((nNumTotalFile >> 0) & 0xFF);					// 전체 파일 갯수

                    int nCopy_Length;
                    // Filename 준비
                    if (ascii.Length >= _SIZE_FILENAME)
                        nCopy_Length = _SIZE_FILENAME - 1;
                    else
                        nCopy_Length = ascii.Length;

                    Array.Copy(ascii, 0, byteArrayData_Send, 5, nCopy_Length);

                    byteArrayData_Send[4 + _SIZE_FILENAME] = (byte)(0);							// 옵션

                    Array.Copy(byteArrayData, 0, byteArrayData_Send, 5 + _SIZE_FILENAME, byteArrayData.Length);

                    drsock_client_send_data(0x32, 5 + _SIZE_FILENAME + byteArrayData.Length, byteArrayData_Send);
                    byteArrayData_Send = null;
                    byteArrayData = null;
                }
                else
                {
                    bResult = _RESULT_FAIL;
                }

                return bResult;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

		/// <summary>
		/// Sends command 0x34 with the folder option and a name of up to 51 bytes.
		/// </summary>
		public bool drsock_client_request_file_delete(int nMaster_or_User, string strTaskFileName)
		{
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();

                int i;
                int nSize = 1 + _SIZE_FILENAME;
                byte[] byteArrayData = new byte[nSize];

                for (i = 0; i < nSize; i++)
                {
                    byteArrayData[i] = (byte)(0);
                }

                byteArrayData[0] = (byte)(nMaster_or_User & 0xFF);

                byte[] ascii = System.Text.Encoding.Default.GetBytes(strTaskFileName);

                for (i = 0; i < ascii.Length; i++)
                {
                    if (i >= nSize - 1)
                        break;
                    byteArrayData[i + 1] = ascii[i];
                }

                drsock_client_send_data(0x34, nSize, byteArrayData);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
		}

        /// <summary>
        /// Sends command 0x35 carrying only the folder option.
        /// </summary>
        public bool drsock_client_request_file_delete(int nMaster_or_User)
        {
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_1_data(0x35, (byte)(nMaster_or_User & 0xFF));
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Asks the robot to send a file back with command 0x33. ThreadClient's case 51 saves the
        /// reply under task/ or motion/, then master/ or user/, relative to the current directory.
        /// </summary>
        public bool drsock_client_request_file_upload(int nMaster_or_User, string strTaskFileName)
        {
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();

                int i;
                int nSize = 1 + _SIZE_FILENAME;
                byte[] byteArrayData = new byte[nSize];

                for (i = 0; i < nSize; i++)
                {
                    byteArrayData[i] = (byte)(0);
                }

                byteArrayData[0] = (byte)(nMaster_or_User & 0xFF);

                byte[] ascii = System.Text.Encoding.Default.GetBytes(strTaskFileName);

                for (i = 0; i < ascii.Length; i++)
                {
                    if (i >= nSize - 1)
                        break;
                    byteArrayData[i + 1] = ascii[i];
                }

                drsock_client_send_data(0x33, nSize, byteArrayData);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends the time as 8 bytes with command 0x61: big-endian Unix seconds, then big-endian
        /// microseconds within the second, computed the same way as the timed motion play.
        /// </summary>
        public bool drsock_client_request_set_time(DateTime dtTime)
        {
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();

                int nSize = 8;
                int i;
                byte[] byteArrayData = new byte[nSize];

                for (i = 0; i < nSize; i++)
                {
                    byteArrayData[i] = (byte)(0);
                }

                Int64 nTime = dtTime.ToFileTime();

                Int64 nHighTime = nTime / 10000000 - 11644473600;
                Int64 nLowTime = (nTime / 10) % 1000000;

                byteArrayData[0] = (byte)((nHighTime >> 24) & 0xFF);
                byteArrayData[1] = (byte)((nHighTime >> 16) & 0xFF);
                byteArrayData[2] = (byte)((nHighTime >> 8) & 0xFF);
                byteArrayData[3] = (byte)((nHighTime) & 0xFF);

                byteArrayData[4] = (byte)((nLowTime >> 24) & 0xFF);
                byteArrayData[5] = (byte)((nLowTime >> 16) & 0xFF);
                byteArrayData[6] = (byte)((nLowTime >> 8) & 0xFF);
                byteArrayData[7] = (byte)((nLowTime) & 0xFF);

                drsock_client_send_data(0x61, nSize, byteArrayData);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends an empty 0x62 request; an 8-byte reply fills the seconds and microseconds getters.
        /// </summary>
        public bool drsock_client_request_time()
        {
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x62);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends an empty 0x63 request; a 2-byte reply fills the two battery getters.
        /// </summary>
        public bool drsock_client_request_battery()
        {
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x63);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends an empty 0x64 request. ThreadClient has no case for its reply beyond counting it
        /// and the raw capture.
        /// </summary>
        public bool drsock_client_request_charge()
        {
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x64);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends an empty 0x65 request; a 2-byte reply fills the two remocon getters.
        /// </summary>
        public bool drsock_client_request_remocon()
        {
			if (drsock_client_connected() == _RESULT_FAIL)
				return _RESULT_FAIL;

            try
            {
                drsock_client_set_busy();
                drsock_client_send_command(0x65);
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        public int drsock_client_get_port()
        {
            return m_nCurrentPort;
        }

        public string drsock_client_get_ip()
        {
            return m_strCurrentIp;
        }


        /// <summary>
        /// Reads frames until the connection closes. Each frame with the expected ID advances
        /// m_nClient_Seq after it is handled, and that is what ends a drsock_client_wait. Status
        /// commands 0xF0 and 0xF1 always update m_nProcess_Client. Other commands are either
        /// captured raw or parsed into fields, depending on m_bIgnoreParser.
        /// </summary>
        void ThreadClient()
        {
            m_bThread_Client = true;
            // Reset on each connection, so sequence numbers from an earlier link cannot be
            // compared with new ones.
            m_nClient_Seq = 0;

            while (drsock_client_connected() == _RESULT_OK)
            {
                // As on the server side, a failed read returns 0, so the connection is rechecked
                // after each read before the byte is used.
                byte data = drsock_client_get_byte();
                if (drsock_client_connected() == _RESULT_FAIL)
                    break;

                if (data == (byte)(0xFF))
                {
                    data = drsock_client_get_byte();
                    if (drsock_client_connected() == _RESULT_FAIL)
                        break;

                    // A frame carrying another ID is dropped after its second byte, and the hunt
                    // for 0xFF resumes.
                    if (data == (byte)(m_nClientId & 0xFF))
                    {
                        int nCmd = drsock_client_get_byte();
                        if (drsock_client_connected() == _RESULT_FAIL)
                            break;

                        int nLen = drsock_client_get_int32();
                        if (drsock_client_connected() == _RESULT_FAIL)
                            break;

                        // A failed read returns a zero-filled array of the requested size instead
                        // of throwing.
                        byte[] pData = drsock_client_get_bytes(nLen);
                        if (drsock_client_connected() == _RESULT_FAIL)
                            break;

                        // Consumes the checksum byte to keep the stream aligned.
                        drsock_client_get_byte();
                        if (drsock_client_connected() == _RESULT_FAIL)
                            break;

                        // The 0xF0 payload matches drsock_server_send_ack: byte 0 is the command
                        // being answered and byte 1 the status. A status above 5 leaves
                        // m_nProcess_Client unchanged.
                        if (nCmd == 0xF0)
                        {
                            if (pData.Length >= 2)
                            {
                                if (pData[1] == (byte)(0))
                                {
                                    m_nProcess_Client = _RET_RECEIVE_OK;
                                }
                                else if (pData[1] == (byte)(1))
                                {
                                    m_nProcess_Client = _RET_PROCESS_END;
                                }
                                else if (pData[1] == (byte)(2))
                                {
                                    m_nProcess_Client = _RET_PROCESS_FAILED;
                                }
                                else if (pData[1] == (byte)(3))
                                {
                                    m_nProcess_Client = _RET_CHECKSUM_ERROR;
                                }
                                else if (pData[1] == (byte)(4))
                                {
                                    m_nProcess_Client = _RET_TIME_OUT_ERROR;
                                }
                                else if (pData[1] == (byte)(5))
                                {
                                    m_nProcess_Client = _RET_LENGTH_ERROR;
                                }

                                // In raw mode the ack is also kept for
                                // drsock_client_get_packetdata. A payload shorter than 2 bytes
                                // skips both the status and the capture.
                                if (drsock_client_get_IgnoreParser() == _RESULT_OK)
                                {
                                    m_nPacket_Cmd = nCmd;
                                    m_nPacket_Length = nLen;

                                    // The copy is kept only when the bytes read equal the declared
                                    // length. Otherwise the data is cleared and get_packetdata
                                    // reports failure.
                                    if (nLen == pData.Length)
                                    {
                                        m_pbytePacketData = new byte[nLen];
                                        Array.Copy(pData, m_pbytePacketData, nLen);
                                    }
                                    else
                                    {
                                        m_pbytePacketData = null;
                                    }
                                }
                            }
                        }
                        else if (nCmd == 0xF1)
                        {
                            // Heartbeat reply: zero length means RECEIVE_OK, anything else
                            // LENGTH_ERROR.
                            if (nLen == 0)
                                m_nProcess_Client = _RET_RECEIVE_OK;
                            else
                                m_nProcess_Client = _RET_LENGTH_ERROR;


                            if (drsock_client_get_IgnoreParser() == _RESULT_OK)
                            {
                                m_nPacket_Cmd = nCmd;
                                m_nPacket_Length = nLen;

                                if (nLen == pData.Length)
                                {
                                    m_pbytePacketData = new byte[nLen];
                                    Array.Copy(pData, m_pbytePacketData, nLen);
                                }
                                else
                                {
                                    m_pbytePacketData = null;
                                }
                            }
                        }
                        else
                        {
                            // In raw mode no field below is touched, so the getters keep their
                            // older values.
                            if (drsock_client_get_IgnoreParser() == _RESULT_OK)
                            {
                                m_nPacket_Cmd = nCmd;
                                m_nPacket_Length = nLen;

                                if (nLen == pData.Length)
                                {
                                    m_pbytePacketData = new byte[nLen];
                                    Array.Copy(pData, m_pbytePacketData, nLen);
                                }
                                else
                                {
                                    m_pbytePacketData = null;
                                }
                            }
                            else
                            {
                                switch (nCmd)
                                {
                                    case 49:           // _ACK_FILELIST
                                        {
                                            // #define _ACK_FILELIST						0x31						// 파일 리스트 보내기
                                            // 	- GUI 컴퓨터 -> 로봇 : 수신 => 'Recv_ID', 'Recv_CMD', 'Recv_Length', Recv_Task, 'Check_Sum'
                                            //n_mt_master_or_user, wMOTION_MT_MASTER(0), wMOTION_MT_USER(1)
                                            if (nLen >= 3)
                                            {
                                                int nOption;

                                                // A first byte of 0 marks the master list, and any
                                                // other value the user list.
                                                if (pData[0] == 0)
                                                    nOption = 1;
                                                else
                                                    nOption = 0;

                                                bool bMaster = (nOption == 1);

                                                // The count is big-endian in bytes 1–2, so 0x00 0x03
                                                // means three names. The list is stored only when
                                                // the payload is exactly 3 + 51 × count bytes, which
                                                // is 156 for three names.
                                                int nFileCnt = (pData[1] << 8) + pData[2];
                                                int nOffset = 3;

                                                if (pData.Length == 3 + _SIZE_FILENAME * nFileCnt)
                                                {
                                                    if (bMaster == _RESULT_OK)
                                                    {
                                                        m_nFileList_master = nFileCnt;
                                                        m_pbyteFileList_master = new byte[_SIZE_FILENAME * nFileCnt];
                                                        Array.Copy(pData, nOffset, m_pbyteFileList_master, 0, _SIZE_FILENAME * nFileCnt);
                                                    }
                                                    else
                                                    {
                                                        m_nFileList_user = nFileCnt;
                                                        m_pbyteFileList_user = new byte[_SIZE_FILENAME * nFileCnt];
                                                        Array.Copy(pData, nOffset, m_pbyteFileList_user, 0, _SIZE_FILENAME * nFileCnt);
                                                    }
                                                }

                                                // RECEIVE_OK is reported even when the size check
                                                // above failed and the stored list was left
                                                // unchanged.
                                                m_nProcess_Client = _RET_RECEIVE_OK;
                                            }
                                            else
                                            {
                                                m_nProcess_Client = _RET_LENGTH_ERROR;
                                            }
                                        }
                                        break;

                                    case 51:           // _CMD_FILE_UPLOAD
                                        {
                                            //n_mt_master_or_user에 에 option값 0은 master, 1은 user파일을 나타냄

                                            //Sending option ::: 0x00 - Master, 0x01 - User
                                            
                                            if (nLen > 1 + _SIZE_FILENAME)
                                            {
                                                int nDataLen;
                                                // Layout: option (1), name (51), then the file
                                                // bytes, the shape the server's send handler
                                                // produces. A 1,052-byte payload holds 1,000 file
                                                // bytes.
                                                nDataLen = nLen - (1 + _SIZE_FILENAME);

                                                int i;
                                                i = 0;

                                                int nOption;
                                                nOption = pData[i++];

                                                if (nOption == 0 || nOption == 1)
                                                {
                                                    string sFile;
                                                    sFile = System.Text.Encoding.Default.GetString(pData, i, _SIZE_FILENAME);
                                                    i += _SIZE_FILENAME;

                                                    byte[] pRaw;
                                                    pRaw = new byte[nDataLen];
                                                    Array.Copy(pData, i, pRaw, 0, nDataLen);


                                                    string sDirectory;

                                                    // The save folder depends on the connected port:
                                                    // 7000 selects task/ and every other port motion/.
                                                    // The option then adds master/ or user/.
                                                    if (m_nCurrentPort == 7000) // Task
                                                        sDirectory = "task/";
                                                    else                        // Motion
                                                        sDirectory = "motion/";

                                                    if (nOption == 0)
                                                        sDirectory += "master/";
                                                    else
                                                        sDirectory += "user/";

                                                    DirectoryInfo di = new DirectoryInfo(sDirectory);

                                                    if (!di.Exists)
                                                        di.Create();

                                                    // The path is relative to the process's current
                                                    // directory. The file is written only when the name
                                                    // stays inside the folder; a name that leaves it is
                                                    // skipped but still reported as RECEIVE_OK below.
                                                    string sFileName = sDirectory + sFile.Trim('\0');

                                                    if (IsPathInsideDirectory(sDirectory, sFile.Trim('\0')))
                                                    {
                                                        FileStream stream = new FileStream(sFileName, FileMode.Create);

                                                        stream.Write(pRaw, 0, nDataLen);

                                                        stream.Close();
                                                    }
                                                }

                                                m_nProcess_Client = _RET_RECEIVE_OK;
                                            }
                                            else
                                            {
                                                m_nProcess_Client = _RET_LENGTH_ERROR;
                                            }
                                        }
                                        break;


                                    case 0x41:           // Is Playing
                                        {
                                            if (nLen == 1)
                                            {
                                                // Any nonzero byte reads as playing.
                                                m_bPlaying = Convert.ToBoolean(pData[0]);
                                                m_nProcess_Client = _RET_RECEIVE_OK;
                                            }
                                            else
                                            {
                                                m_nProcess_Client = _RET_LENGTH_ERROR;
                                            }
                                        }
                                        break;

                                    case 0x62:           // Time
                                        {
                                            if (nLen == 8)
                                            {
                                                // Both values decode big-endian; a top byte of 0x80
                                                // or more turns them negative.
                                                m_nTimeSec = (pData[0] << 24) + (pData[1] << 16) + (pData[2] << 8) + pData[3];
                                                m_nTimeUSec = (pData[4] << 24) + (pData[5] << 16) + (pData[6] << 8) + pData[7];
                                                m_nProcess_Client = _RET_RECEIVE_OK;
                                            }
                                            else
                                            {
                                                m_nProcess_Client = _RET_LENGTH_ERROR;
                                            }
                                        }
                                        break;

                                    case 0x63:           // Battery
                                        {
                                            if (nLen == 2)
                                            {
                                                m_nRobotBatt = pData[0];
                                                m_nMIDBatt = pData[1];
                                                m_nProcess_Client = _RET_RECEIVE_OK;
                                            }
                                            else
                                            {
                                                m_nProcess_Client = _RET_LENGTH_ERROR;
                                            }
                                        }
                                        break;

                                    case 0x65:           // Remocon
                                        {
                                            if (nLen == 2)
                                            {
                                                m_nRmcLength = pData[0];
                                                m_nRmcData = pData[1];
                                                m_nProcess_Client = _RET_RECEIVE_OK;
                                            }
                                            else
                                            {
                                                m_nProcess_Client = _RET_LENGTH_ERROR;
                                            }
                                        }
                                        break;

                                    case 0x71:           // Request Auth
                                        {
                                            if (nLen == 1)
                                            {
                                                // Only the value 1 counts as authenticated, matching
                                                // the reply the server's auth handler sends.
                                                m_bClientAuth = (pData[0] == 0x01);
                                                m_nProcess_Client = _RET_RECEIVE_OK;
                                            }
                                            else
                                            {
                                                m_nProcess_Client = _RET_LENGTH_ERROR;
                                            }
                                        }
                                        break;
                                    default:
                                        {
                                        }
                                        break;
                                }
                            }
                        }

                        // Runs for every frame with the matching ID, handled or not, so any reply
                        // ends a pending wait.
                        m_nClient_Seq++;
                    }
                }

                Application.DoEvents();
            }

            // Cleared once the connection is gone; a new connect starts a new thread.
            m_bThread_Client = _RESULT_FAIL;
        }
        #endregion

        #region 신규 MPSU 시리얼 명령어 
        /// <summary>
        /// Sends MPSU command 0x18 with the head LED number and buzzer number as two payload bytes.
        /// The 9-byte serial packet is built at the header offsets, given its checksum and sent as
        /// the payload of client command 0x81. Only the first 9 of the 256 buffer bytes are sent.
        /// </summary>
        public bool drsock_client_serial_mpsu_play_headled_buzz(int nMpsuID, int nHeadLedNum_1_63, int nBuzzNum_1_63)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // Send Command To Motion Module 
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x18;

                pbytePacket[nHeader + nLength++] = (byte)((nHeadLedNum_1_63) & 0xFF);
                pbytePacket[nHeader + nLength++] = (byte)((nBuzzNum_1_63) & 0xFF);

                // The size byte counts the whole inner packet, header included: 7 + 2 = 9.
                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                // The checksum must be computed after the size byte is written, because the size
                // byte is part of the checksum.
                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Same 0x18 command, with the buzzer byte set to zero.
        /// </summary>
        public bool drsock_client_serial_mpsu_play_headled(int nMpsuID, int nHeadLedNum_1_63)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // Send Command To Motion Module 
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x18;

                pbytePacket[nHeader + nLength++] = (byte)((nHeadLedNum_1_63) & 0xFF);
                pbytePacket[nHeader + nLength++] = (byte)(0x00);

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Same 0x18 command, with the LED byte set to zero.
        /// </summary>
        public bool drsock_client_serial_mpsu_play_buzz(int nMpsuID, int nBuzzNum_1_63)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // Send Command To Motion Module 
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x18;

                pbytePacket[nHeader + nLength++] = (byte)(0x00);
                pbytePacket[nHeader + nLength++] = (byte)((nBuzzNum_1_63) & 0xFF);

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends MPSU command 0x17 with a single task number byte; the inner packet size is 8.
        /// </summary>
        public bool drsock_client_serial_mpsu_play_task(int nMpsuID, int nTaskNo)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x17;
                pbytePacket[nHeader + nLength++] = (byte)((nTaskNo) & 0xFF);

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sends MPSU command 0x16 with a motion address byte and a 0/1 ready byte. Only the low
        /// byte of the address is sent.
        /// </summary>
        public bool drsock_client_serial_mpsu_play_motion(int nMpsuID, int nMotionAddress, bool bReady)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x16;
                pbytePacket[nHeader + nLength++] = (byte)((nMotionAddress) & 0xFF);
                pbytePacket[nHeader + nLength++] = (byte)((bReady ? 1 : 0));

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }
        #endregion

        #region 신규 바퀴 시리얼 명령어 

        /// <summary>
        /// Broadcast form: axis 0xFE maps straight to ID 0xFE, so every motor receives the same
        /// setting.
        /// </summary>
        public bool drsock_client_serial_motor_drvsrv(bool bDriver, bool bServo)
        {
            return drsock_client_serial_motor_drvsrv(0xFE, bDriver, bServo);
        }

        /// <summary>
        /// Writes one byte to the torque control address through serial command 0x03, with bit 0x40
        /// for the driver and 0x20 for the servo; both true gives 0x60. Unlike moves, it does not
        /// check the stop or emergency flags, so request_ems can still call it after request_stop
        /// has set m_bStop.
        /// </summary>
        public bool drsock_client_serial_motor_drvsrv(int nAxis, bool bDriver, bool bServo)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                int nID = GetID_By_Axis(nAxis);

                int nLength = 0;
                byte byteValue = (byte)(0);
                byteValue |= (byte)((bDriver) ? 0x40 : 0x00);
                byteValue |= (byte)((bServo) ? 0x20 : 0x00);

                byte[] pbytePacket = new byte[256];
                // The payload is the address, a byte count of 1 and the value.
                pbytePacket[nLength++] = (_ADDRESS_TORQUE_CONTROL);
                pbytePacket[nLength++] = 0x01;
                pbytePacket[nLength++] = byteValue;
                Make_And_Send_Packet(nID, 0x03, nLength, pbytePacket);

                pbytePacket = null;
                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Converts a duration into the single time byte of a move by dividing by 11.2 and
        /// rounding: 1000 gives 89 and 500 gives 45. Only the low byte is sent, so results above
        /// 255 wrap.
        /// </summary>
        int CalcTime_ms(int nTime)
        {
            int nTMS;
            nTMS = (int)System.Math.Round(nTime / 11.2f);
            return nTMS;
        }

        /// <summary>
        /// Converts an angle to a motor count. In speed mode the angle is just rounded. Otherwise
        /// the sign is flipped when nDir is nonzero, and count = round(fMechMove × angle / fDegree)
        /// + nCenterPos. Example: with 1024 counts over 300° centred at 512, angle 30 gives 102 +
        /// 512 = 614, or 410 when reversed. Any exception returns 0.
        /// </summary>
        int CalcAngle2Evd(int nAxis, float fValue)
        {
            try
            {
                fValue *= (m_pSMot[nAxis].nDir == 0) ? 1.0f : -1.0f;

                int nValue = 0;

                if (drsock_client_serial_motor_get_cmd_flag_mode(nAxis) == 1)
                {
                    nValue = (int)System.Math.Round(fValue);
                }
                else
                {
                    nValue = (int)System.Math.Round(m_pSMot[nAxis].fMechMove * fValue / m_pSMot[nAxis].fDegree);
                    nValue += m_pSMot[nAxis].nCenterPos;
                }

                return nValue;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Inverse of CalcAngle2Evd: angle = fDegree × (count − nCenterPos) / fMechMove, times the
        /// direction sign. With the example calibration, 614 gives about 29.9°. The result is not
        /// rounded, so a round trip can differ by a fraction of a count.
        /// </summary>
        float CalcEvd2Angle(int nAxis, int nValue)
        {
            try
            {
                float fSign = (m_pSMot[nAxis].nDir == 0) ? 1.0f : -1.0f;
                float fValue = 0;

                if (drsock_client_serial_motor_get_cmd_flag_mode(nAxis) == 1)
                {
                    fValue = (float)(nValue * fSign);
                }
                else
                {
                    fValue = (float)(m_pSMot[nAxis].fDegree * (nValue - m_pSMot[nAxis].nCenterPos) / m_pSMot[nAxis].fMechMove * fSign);
                }

                return fValue;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Limits apply while the ignore flag is false; SetLimitEn(false) makes both Clip overloads
        /// pass values through.
        /// </summary>
        void SetLimitEn(bool bOn) { m_bIgnoredLimit = !bOn; }
        bool GetLimitEn() { return !m_bIgnoredLimit; }

        /// <summary>
        /// Clamps the value into [Dn, Up] when limits are enabled: with bounds 819 and 205, 900
        /// becomes 819 and 100 becomes 205. It assumes Up ≥ Dn, which is why CalcLimit_Evd orders
        /// the pair first.
        /// </summary>
        int Clip(int nLimitValue_Up, int nLimitValue_Dn, int nData)
        {
            int nTemp;

            if (GetLimitEn())
            {
                nTemp = nData > nLimitValue_Up ? nLimitValue_Up : nData;
                nTemp = nTemp < nLimitValue_Dn ? nLimitValue_Dn : nTemp;
            }
            else	// Ignore Limit Setting
            {
                nTemp = nData;
            }

            return nTemp;
        }

        float Clip(float fLimitValue_Up, float fLimitValue_Dn, float fData)
        {
            float fTemp;

            if (GetLimitEn())
            {
                fTemp = fData > fLimitValue_Up ? fLimitValue_Up : fData;
                fTemp = fTemp < fLimitValue_Dn ? fLimitValue_Dn : fTemp;
            }
            else	// Ignore Limit Setting
            {
                fTemp = fData;
            }

            return fTemp;
        }

        /// <summary>
        /// Clips a position count to the axis's angle limits. Bit 0x4000 is set aside, the low 14
        /// bits are clipped and the bit is restored. A limit of exactly 0 means no limit on that
        /// side (±100,000). With the example calibration and ±90°, the bounds are 205 and 819.
        /// Speed mode skips clipping.
        /// </summary>
        int CalcLimit_Evd(int nAxis, int nValue)
        {
            if (drsock_client_serial_motor_get_cmd_flag_mode(nAxis) == 0 ||
                drsock_client_serial_motor_get_cmd_flag_mode(nAxis) == 2)
            {
                // The low 14 bits hold the position, so counts above 16,383 lose their upper bits
                // here.
                int nDrvOp = nValue & 0x4000;
                nValue &= 0x3FFF;

                int nTemp_Up = 100000, nTemp_Dn = -nTemp_Up;

                if (m_pSMot[nAxis].fLimitUp != 0)
                    nTemp_Up = CalcAngle2Evd(nAxis, m_pSMot[nAxis].fLimitUp);
                if (m_pSMot[nAxis].fLimitDn != 0)
                    nTemp_Dn = CalcAngle2Evd(nAxis, m_pSMot[nAxis].fLimitDn);

                // Reversing the direction swaps which angle limit yields the larger count, so the
                // pair is reordered; for a reversed axis, ±90° first gives 205 up and 819 down.
                if (nTemp_Up < nTemp_Dn)
                {
                    int i = nTemp_Up;
                    nTemp_Up = nTemp_Dn;
                    nTemp_Dn = i;
                }

                return Clip(nTemp_Up, nTemp_Dn, nValue) | nDrvOp;
            }
            else
            {
                return nValue;
            }
        }

        /// <summary>
        /// Angle counterpart of CalcLimit_Evd: the stored limits clip the angle directly, and zero
        /// again means no limit. There is no swap, so fLimitUp must be the larger angle.
        /// </summary>
        float CalcLimit_Angle(int nAxis, float fValue)
        {
            if (drsock_client_serial_motor_get_cmd_flag_mode(nAxis) == 0 ||
                drsock_client_serial_motor_get_cmd_flag_mode(nAxis) == 2)
            {
                float fTemp_Up = 100000, fTemp_Dn = -fTemp_Up;

                if (m_pSMot[nAxis].fLimitUp != 0)
                    fTemp_Up = m_pSMot[nAxis].fLimitUp;
                if (m_pSMot[nAxis].fLimitDn != 0)
                    fTemp_Dn = m_pSMot[nAxis].fLimitDn;

                return Clip(fTemp_Up, fTemp_Dn, fValue);
            }
            else
            {
                return fValue;
            }
        }

        /// <summary>
        /// Sets how many axes the bulk methods cover. It must stay at or below 256, the size of
        /// m_pSMot.
        /// </summary>
        public void drsock_client_serial_motor_set_max(int nMotorMax)
        {
            m_nMotor_Max = nMotorMax;
        }

        public int drsock_client_serial_motor_get_max()
        {
            return m_nMotor_Max;
        }

        /// <summary>
        /// Clears every axis's enable and sets its flag to no-action only (32), so nothing moves
        /// until set_cmd stages an axis again.
        /// </summary>
        public void drsock_client_serial_motor_InitCmd()
        {
            int nAxis;

            for (nAxis = 0; nAxis < m_nMotor_Max; nAxis++)
            {
                m_pSMot[nAxis].bEn = _RESULT_FAIL;
                drsock_client_serial_motor_set_cmd_flag(nAxis, false, false, false, false, false, true);
            }
        }

        /// <summary>
        /// Stages a raw count with no conversion or clipping. It enables the axis and clears
        /// no-action, so the next request_move sends it with motion.
        /// </summary>
        public void drsock_client_serial_motor_set_cmd(int nAxis, int nPos)
        {
            m_pSMot[nAxis].bEn = _RESULT_OK;
            m_pSMot[nAxis].nPos = nPos;

            drsock_client_serial_motor_set_cmd_flag_no_action(nAxis, false);
        }

        /// <summary>
        /// Converts the angle, clips it to the axis limits and stages it. set_param must have run
        /// for the axis first, because the conversion divides by its fDegree.
        /// </summary>
        public void drsock_client_serial_motor_set_cmd_angle(int nAxis, float fAngle)
        {
            m_pSMot[nAxis].bEn = _RESULT_OK;
            m_pSMot[nAxis].nPos = CalcLimit_Evd(nAxis, CalcAngle2Evd(nAxis, fAngle));

            drsock_client_serial_motor_set_cmd_flag_no_action(nAxis, false);
        }

        public int drsock_client_serial_motor_get_cmd(int nAxis)
        {
            return m_pSMot[nAxis].nPos;
        }

        public float drsock_client_serial_motor_get_cmd_angle(int nAxis)
        {
            return CalcEvd2Angle(nAxis, m_pSMot[nAxis].nPos);
        }

        public void drsock_client_serial_motor_set_cmd_flag(int nAxis, int nFlag)
        {
            m_pSMot[nAxis].nFlag = nFlag;
        }

        /// <summary>
        /// Rebuilds the whole flag byte from six booleans, discarding any bit not listed.
        /// </summary>
        public void drsock_client_serial_motor_set_cmd_flag(int nAxis, bool bStop, bool bMode_Speed, bool bLed_Green, bool bLed_Blue, bool bLed_Red, bool bNoAction)
        {
            int nFlag;

            nFlag = (byte)((bStop) ? _FLAG_STOP : 0x00);
            nFlag |= (byte)((bMode_Speed) ? _FLAG_MODE_SPEED : 0x00);
            nFlag |= (byte)((bLed_Green) ? _FLAG_LED_GREEN : 0x00);
            nFlag |= (byte)((bLed_Blue) ? _FLAG_LED_BLUE : 0x00);
            nFlag |= (byte)((bLed_Red) ? _FLAG_LED_RED : 0x00);
            nFlag |= (byte)((bNoAction) ? _FLAG_NO_ACTION : 0x00);

            m_pSMot[nAxis].nFlag = nFlag;
        }

        public int drsock_client_serial_motor_get_cmd_flag(int nAxis)
        {
            return m_pSMot[nAxis].nFlag;
        }

        /// <summary>
        /// Each single-bit setter clears its bit and ORs it back as requested, leaving the other
        /// bits intact. For example, flag 36 (no-action plus green) with stop true becomes 37.
        /// </summary>
        public void drsock_client_serial_motor_set_cmd_flag_stop(int nAxis, bool bStop)
        {
            m_pSMot[nAxis].nFlag &= ~(_FLAG_STOP) & 0xFF;
            m_pSMot[nAxis].nFlag |= (byte)((bStop) ? _FLAG_STOP : 0x00);
        }

        public void drsock_client_serial_motor_set_cmd_flag_mode(int nAxis, bool bMode_Speed)
        {
            m_pSMot[nAxis].nFlag &= ~(_FLAG_MODE_SPEED) & 0xFF;
            m_pSMot[nAxis].nFlag |= (byte)((bMode_Speed) ? _FLAG_MODE_SPEED : 0x00);
        }

        public void drsock_client_serial_motor_set_cmd_flag_led(int nAxis, bool bGreen, bool bBlue, bool bRed)
        {
            m_pSMot[nAxis].nFlag &= ~(_FLAG_LED_GREEN) & 0xFF;
            m_pSMot[nAxis].nFlag &= ~(_FLAG_LED_BLUE);
            m_pSMot[nAxis].nFlag &= ~(_FLAG_LED_RED);
            m_pSMot[nAxis].nFlag |= (byte)((bGreen) ? _FLAG_LED_GREEN : 0x00);
            m_pSMot[nAxis].nFlag |= (byte)((bBlue) ? _FLAG_LED_BLUE : 0x00);
            m_pSMot[nAxis].nFlag |= (byte)((bRed) ? _FLAG_LED_RED : 0x00);
        }

        public void drsock_client_serial_motor_set_cmd_flag_led_green(int nAxis, bool bGreen)
        {
            m_pSMot[nAxis].nFlag &= ~(_FLAG_LED_GREEN) & 0xFF;
            m_pSMot[nAxis].nFlag |= (byte)((bGreen) ? _FLAG_LED_GREEN : 0x00);
        }

        public void drsock_client_serial_motor_set_cmd_flag_led_blue(int nAxis, bool bBlue)
        {
            m_pSMot[nAxis].nFlag &= ~(_FLAG_LED_BLUE) & 0xFF;
            m_pSMot[nAxis].nFlag |= (byte)((bBlue) ? _FLAG_LED_BLUE : 0x00);
        }

        public void drsock_client_serial_motor_set_cmd_flag_led_red(int nAxis, bool bRed)
        {
            m_pSMot[nAxis].nFlag &= ~(_FLAG_LED_RED) & 0xFF;
            m_pSMot[nAxis].nFlag |= (byte)((bRed) ? _FLAG_LED_RED : 0x00);
        }

        public void drsock_client_serial_motor_set_cmd_flag_no_action(int nAxis, bool bNoAction)
        {
            m_pSMot[nAxis].nFlag &= ~(_FLAG_NO_ACTION) & 0xFF;
            m_pSMot[nAxis].nFlag |= (byte)((bNoAction) ? _FLAG_NO_ACTION : 0x00);
        }

        /// <summary>
        /// Returns 1 when the speed bit is set, else 0. The conversion and limit methods use it to
        /// skip calibration and clipping in speed mode.
        /// </summary>
        public int drsock_client_serial_motor_get_cmd_flag_mode(int nAxis)
        {
            if ((m_pSMot[nAxis].nFlag & (_FLAG_MODE_SPEED)) != 0)
                return 1;
            return 0;
        }

        public bool drsock_client_serial_motor_get_cmd_flag_led_green(int nAxis)
        {
            if ((m_pSMot[nAxis].nFlag & (_FLAG_LED_GREEN)) != 0)
                return true;
            else
                return false;
        }

        public bool drsock_client_serial_motor_get_cmd_flag_led_blue(int nAxis)
        {
            if ((m_pSMot[nAxis].nFlag & (_FLAG_LED_BLUE)) != 0)
                return true;
            else
                return false;
        }

        public bool drsock_client_serial_motor_get_cmd_flag_led_red(int nAxis)
        {
            if ((m_pSMot[nAxis].nFlag & (_FLAG_LED_RED)) != 0)
                return true;
            else
                return false;
        }

        public bool drsock_client_serial_motor_check_Ems()
        {
            return m_bEms == _RESULT_OK;
        }

        public bool drsock_client_serial_motor_check_stop()
        {
            return m_bStop == _RESULT_OK;
        }

        /// <summary>
        /// The ID indexes a 256-entry table, so any byte ID is valid. A later set_param with the
        /// same ID overwrites the mapping.
        /// </summary>
        void SetAxis_By_ID(int nID, int nAxis)
        {
            m_pnAxis_By_ID[nID] = nAxis;
        }

        int GetAxis_By_ID(int nID)
        {
            if (nID == 0xFE)
                return 0xFE;
            else
                return m_pnAxis_By_ID[nID];
        }

        /// <summary>
        /// 0xFE passes through as the broadcast ID. Other axes return the ID recorded by set_param,
        /// or 0 if none was set.
        /// </summary>
        int GetID_By_Axis(int nAxis)
        {
            if (nAxis == 0xFE)
                return 0xFE;
            else
                return m_pSMot[nAxis].nID;
        }

        /// <summary>
        /// Stores an axis's calibration and ID, and records the reverse mapping from ID to axis.
        /// The conversion methods read nDir, nCenterPos, fMechMove and fDegree; the limit methods
        /// read fLimitUp and fLimitDn.
        /// </summary>
        public void drsock_client_serial_motor_set_param(int nAxis, int nID, int nDir,
                                                         float fLimitUp, float fLimitDn, int nCenterPos, float fMechMove, float fDegree)
        {
            m_pSMot[nAxis].nDir = nDir;
            m_pSMot[nAxis].nCenterPos = nCenterPos;
            m_pSMot[nAxis].fMechMove = fMechMove;
            m_pSMot[nAxis].fDegree = fDegree;
            m_pSMot[nAxis].fLimitUp = fLimitUp;
            m_pSMot[nAxis].fLimitDn = fLimitDn;

            m_pSMot[nAxis].nID = nID;
            SetAxis_By_ID(nID, nAxis);
        }

        /// <summary>
        /// Sends every enabled axis in one broadcast serial command 0x06. The payload is one time
        /// byte, then four bytes per enabled axis: position low, position high, flag and ID. Two
        /// enabled axes with nTime 1000 give 1 + 8 = 9 bytes, with time byte 89. Refused while stop
        /// or emergency is active, or when disconnected.
        /// </summary>
        public bool drsock_client_serial_motor_request_move(int nTime)
        {
            if (m_bStop == _RESULT_OK)
                return _RESULT_FAIL;

            if (m_bEms == _RESULT_OK)
                return _RESULT_FAIL;

            int n;
            int nLength = 0;

            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {

                byte[] pbytePacket = new byte[1 + 4 * m_nMotor_Max];

                int i, j;

                int nTime_ms;
                nTime_ms = CalcTime_ms(nTime);
                // Command
                pbytePacket[nLength++] = (byte)((nTime_ms) & 0xFF);

                for (i = 0; i < m_nMotor_Max; i++)
                {
                    // Disabled axes contribute nothing, so the payload holds only the axes staged
                    // since the last move.
                    if (m_pSMot[i].bEn == _RESULT_OK)
                    {
                        // Position
                        n = drsock_client_serial_motor_get_cmd(i);
                        pbytePacket[nLength++] = (byte)((n) & 0xFF);
                        pbytePacket[nLength++] = (byte)((n >> 8) & 0xFF);

                        // Flag
                        j = (byte)drsock_client_serial_motor_get_cmd_flag(i);
                        pbytePacket[nLength++] = (byte)((j) & 0xFF);
                        // Once its flag is packed, the axis is marked no-action, so a later move
                        // without a new set_cmd would not repeat the motion.
                        drsock_client_serial_motor_set_cmd_flag_no_action(i, true);

                        // ID
                        j = GetID_By_Axis(i);
                        pbytePacket[nLength++] = (byte)((j) & 0xFF);

                    }
                    // Every axis, packed or not, is disabled again, so each move needs fresh
                    // staging.
                    m_pSMot[i].bEn = _RESULT_FAIL;
                }
                Make_And_Send_Packet(0xFE, 0x06, nLength, pbytePacket);

                pbytePacket = null;

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Single-axis form with the same payload shape. If the axis is not enabled, the packet
        /// carries only the time byte.
        /// </summary>
        public bool drsock_client_serial_motor_request_move(int nAxis, int nTime)
        {
            if (m_bStop == _RESULT_OK)
                return _RESULT_FAIL;

            if (m_bEms == _RESULT_OK)
                return _RESULT_FAIL;

            int n;
            int nLength = 0;

            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                byte[] pbytePacket = new byte[1 + 4 * m_nMotor_Max];

                int j;

                int nTime_ms;
                nTime_ms = CalcTime_ms(nTime);

                // Command
                pbytePacket[nLength++] = (byte)((nTime_ms) & 0xFF);

                if (m_pSMot[nAxis].bEn == _RESULT_OK)
                {
                    // Position
                    n = drsock_client_serial_motor_get_cmd(nAxis);
                    pbytePacket[nLength++] = (byte)((n) & 0xFF);
                    pbytePacket[nLength++] = (byte)((n >> 8) & 0xFF);

                    // Flag
                    j = (byte)drsock_client_serial_motor_get_cmd_flag(nAxis);
                    pbytePacket[nLength++] = (byte)((j) & 0xFF);
                    drsock_client_serial_motor_set_cmd_flag_no_action(nAxis, true);

                    // ID
                    j = GetID_By_Axis(nAxis);
                    pbytePacket[nLength++] = (byte)((j) & 0xFF);
                }
                m_pSMot[nAxis].bEn = _RESULT_FAIL;

                Make_And_Send_Packet(0xFE, 0x06, nLength, pbytePacket);

                pbytePacket = null;

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Sets the stop bit on every axis, sends it with a time value of 1000, and only then sets
        /// m_bStop. The order matters: request_move refuses once m_bStop is true, so setting it
        /// first would block the stop itself. Axes that are not enabled are left out of that move.
        /// </summary>
        public bool drsock_client_serial_motor_request_stop()
        {
            int i;
            for (i = 0; i < m_nMotor_Max; i++)
                drsock_client_serial_motor_set_cmd_flag_stop(i, true);

            bool bResult = drsock_client_serial_motor_request_move(1000);
            m_bStop = _RESULT_OK;
            return bResult;
        }

        /// <summary>
        /// Single-axis stop: it sets the bit and sends it but leaves m_bStop clear, so other axes
        /// can still move.
        /// </summary>
        public bool drsock_client_serial_motor_request_stop(int nAxis)
        {
            drsock_client_serial_motor_set_cmd_flag_stop(nAxis, true);

            return drsock_client_serial_motor_request_move(nAxis, 1000);
        }

        /// <summary>
        /// Stops all axes, switches the driver and servo off on every motor, then sets m_bEms. The
        /// return value reflects only the stop move.
        /// </summary>
        public bool drsock_client_serial_motor_request_ems()
        {
            bool bResult;
            bResult = drsock_client_serial_motor_request_stop();

            drsock_client_serial_motor_drvsrv(false, false);

            m_bEms = true;

            return bResult;
        }

        /// <summary>
        /// Sends serial command 0x09 with no payload to nAxis, which may be 0xFE for all. Before
        /// sending, it zeroes the flag byte of that axis, or of every axis when nAxis is 0xFE or
        /// above, clearing the stop and no-action bits alike. Refused while stop or emergency is
        /// active.
        /// </summary>
        public bool drsock_client_serial_motor_request_reset(int nAxis)
        {
            if (m_bStop == _RESULT_OK)
                return _RESULT_FAIL;

            if (m_bEms == _RESULT_OK)
                return _RESULT_FAIL;

            int nLength = 0;

            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                int i;
                if (nAxis < 0xFE)
                {
                    drsock_client_serial_motor_set_cmd_flag(nAxis, 0);
                }
                else
                {
                    for (i = 0; i < m_nMotor_Max; i++)
                        drsock_client_serial_motor_set_cmd_flag(i, 0);
                }

                int nHeader = _SIZE_PACKET_HEADER;

                // Header-only packet of 7 bytes, so the size byte reads 7.
                byte[] pbytePacket = new byte[nHeader + nLength];	// Header

                pbytePacket[_HEADER1] = (byte)(0xFF);
                pbytePacket[_HEADER2] = (byte)(0xFF);
                pbytePacket[_ID] = (byte)(nAxis & 0xFF);				// ID
                pbytePacket[_CMD] = (byte)(0x09);					// Cmd
                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);	// Length

                // With ID 0xFE and command 0x09, the first checksum is 0x07 ^ 0xFE ^ 0x09 = 0xF0,
                // and the second is ~0xF0 & 0xFE = 0x0E.
                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);
                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);

                pbytePacket = null;

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Clears m_bStop and the stop bit of every axis; m_bEms is left as it is.
        /// </summary>
        public void drsock_client_serial_motor_reset_stop()
        {
            m_bStop = false;

            int i;
            for (i = 0; i < m_nMotor_Max; i++)
                drsock_client_serial_motor_set_cmd_flag_stop(i, false);
        }


        /// <summary>
        /// Clears m_bEms and the per-axis stop bits but leaves m_bStop set. After an emergency
        /// stop, both resets are needed before moving again.
        /// </summary>
        public void drsock_client_serial_motor_reset_ems()
        {
            m_bEms = false;

            int i;
            for (i = 0; i < m_nMotor_Max; i++)
                drsock_client_serial_motor_set_cmd_flag_stop(i, false);
        }

        /// <summary>
        /// Clears both blocking flags first, because request_reset returns failure while either is
        /// set, and then sends the broadcast reset.
        /// </summary>
        public void drsock_client_serial_motor_reset()
        {
            drsock_client_serial_motor_reset_stop();
            drsock_client_serial_motor_reset_ems();

            drsock_client_serial_motor_request_reset(0xFE);
        }


        /// <summary>
        /// Computes the inner packet's checksum pair. Byte 5 is the XOR of the size, ID, command
        /// and every payload byte, with its lowest bit cleared. Byte 6 is its complement, also with
        /// the lowest bit cleared. nAllPacketLength includes the 7-byte header, and the size byte
        /// must already be written.
        /// </summary>
        public void drsock_client_serial_make_checksum(int nAllPacketLength, byte[] buffer)
        {
            int nHeader = _SIZE_PACKET_HEADER;
            int i;

            buffer[_CHECKSUM1] = (byte)(buffer[_SIZE] ^ buffer[_ID] ^ buffer[_CMD]);

            for (i = 0; i < nAllPacketLength - nHeader; i++)
                buffer[_CHECKSUM1] ^= buffer[nHeader + i];

            buffer[_CHECKSUM1] &= 0xFE;
            buffer[_CHECKSUM2] = (byte)(~buffer[_CHECKSUM1] & 0xFE);
        }

        /// <summary>
        /// Copies nDataByteSize payload bytes behind a new 7-byte header, fills in the size and
        /// checksum, and sends the result as client command 0x81. Unlike the MPSU methods, it sizes
        /// the buffer exactly and does not check the connection itself; drsock_client_send simply
        /// returns false when disconnected.
        /// </summary>
        public void Make_And_Send_Packet(int nID, int nCmd, int nDataByteSize, byte[] pbytePacket)
        {
            // Send Command To Motion Module 
            int nHeader = _SIZE_PACKET_HEADER;
            int nLength = 0;

            byte[] pbyte = new byte[nHeader + nDataByteSize];

            pbyte[_HEADER1] = (byte)0xFF;
            pbyte[_HEADER2] = (byte)0xFF;
            pbyte[_ID] = (byte)(nID & 0xFF);
            pbyte[_CMD] = (byte)(nCmd & 0xFF);

            int i;
            for (i = 0; i < nDataByteSize; i++)
                pbyte[nHeader + nLength++] = pbytePacket[i];

            pbyte[_SIZE] = (byte)((nHeader + nLength) & 0xFF);
            drsock_client_serial_make_checksum(nHeader + nLength, pbyte);

            drsock_client_send_data(0x81, nHeader + nLength, pbyte);

            pbyte = null;
            // Send Command To Motion Module 
        }
        #endregion

        #region 신규 펌웨어 로봇 팔 시리얼 명령어 

        /// <summary>
        /// Sends MPSU command 0x11 to write one byte. The payload is the start address, a count of
        /// 1 and the value, giving a 10-byte inner packet.
        /// </summary>
        public bool drsock_client_serial_mpsu_write_rom(int nMpsuID, int nStartAddress, byte byteData)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // Send Command To Motion Module 
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x11;

                pbytePacket[nHeader + nLength++] = (byte)((nStartAddress) & 0xFF);
                pbytePacket[nHeader + nLength++] = (byte)(1);
                pbytePacket[nHeader + nLength++] = (byte)((byteData) & 0xFF);

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Multi-byte form of command 0x11: the address, the count, then the bytes. The 256-byte
        /// buffer holds at most 247 data bytes (7 + 2 + n). A longer array throws inside the try,
        /// and the method returns false.
        /// </summary>
        public bool drsock_client_serial_mpsu_write_rom(int nMpsuID, int nStartAddress, byte[] pbyteData)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // Send Command To Motion Module 
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;
                int nByteLength = 0;

                nByteLength = pbyteData.Length;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x11;

                pbytePacket[nHeader + nLength++] = (byte)((nStartAddress) & 0xFF);
                pbytePacket[nHeader + nLength++] = (byte)((pbyteData.Length) & 0xFF);

                int i;
                for (i = 0; i < nByteLength; i++)
                    pbytePacket[nHeader + nLength++] = (byte)((pbyteData[i]) & 0xFF);

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Same single-byte layout as write_rom, but with command 0x13.
        /// </summary>
        public bool drsock_client_serial_mpsu_write_ram(int nMpsuID, int nStartAddress, byte byteData)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // Send Command To Motion Module 
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x13;

                pbytePacket[nHeader + nLength++] = (byte)((nStartAddress) & 0xFF);
                pbytePacket[nHeader + nLength++] = (byte)(1);
                pbytePacket[nHeader + nLength++] = (byte)((byteData) & 0xFF);

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }

        /// <summary>
        /// Multi-byte 0x13 write, with the same layout and 247-byte capacity as write_rom.
        /// </summary>
        public bool drsock_client_serial_mpsu_write_ram(int nMpsuID, int nStartAddress, byte[] pbyteData)
        {
            if (drsock_client_connected() == _RESULT_FAIL)
                return _RESULT_FAIL;

            try
            {
                // Send Command To Motion Module 
                int nHeader = _SIZE_PACKET_HEADER;
                int nLength = 0;
                int nByteLength = 0;

                nByteLength = pbyteData.Length;

                byte[] pbytePacket = new byte[256];

                pbytePacket[_HEADER1] = (byte)0xFF;
                pbytePacket[_HEADER2] = (byte)0xFF;
                pbytePacket[_ID] = (byte)((nMpsuID) & 0xFF);
                pbytePacket[_CMD] = (byte)0x13;

                pbytePacket[nHeader + nLength++] = (byte)((nStartAddress) & 0xFF);
                pbytePacket[nHeader + nLength++] = (byte)((pbyteData.Length) & 0xFF);

                int i;
                for (i = 0; i < nByteLength; i++)
                    pbytePacket[nHeader + nLength++] = (byte)((pbyteData[i]) & 0xFF);

                pbytePacket[_SIZE] = (byte)((nHeader + nLength) & 0xFF);

                drsock_client_serial_make_checksum(nHeader + nLength, pbytePacket);

                drsock_client_send_data(0x81, nHeader + nLength, pbytePacket);
                // Send Command To Motion Module 

                return _RESULT_OK;
            }
            catch
            {
                return _RESULT_FAIL;
            }
        }


        #endregion

        #region 타이머
        /// <summary>
        /// Static slot timers shared by every obroLio instance. TimerSet stores a start reading in
        /// a slot and marks it active, and Timer and TimerCheck compare the current reading against
        /// it. Inactive slots always report 0 or false.
        /// </summary>
        class CdrDaldarexTimer
        {
            static bool[] m_bTimer = new bool[1000];
            static long[] m_Timer = new long[1000];

            /// <summary>
            /// Resizes both arrays to nCnt slots and clears them, so every slot starts inactive; a
            /// handle at or above nCnt then throws.
            /// </summary>
            public static void InitTimer(int nCnt)
            {
                Array.Resize<bool>(ref m_bTimer, nCnt);
                Array.Resize<long>(ref m_Timer, nCnt);
                Array.Clear(m_bTimer, 0, nCnt);
                Array.Clear(m_Timer, 0, nCnt);
            }

            public static void TimerSet(int nHandle)
            {
                long nTime = DateTime.Now.Ticks * 100 / 1000000;    // ms
                m_bTimer[nHandle] = true;
                m_Timer[nHandle] = nTime;
            }

            public static void TimerDestroy(int nHandle)
            {
                m_bTimer[nHandle] = false;
                m_Timer[nHandle] = 0;
            }

            /// <summary>
            /// Returns the units elapsed since TimerSet for an active slot, and 0 for a slot never
            /// set or already destroyed.
            /// </summary>
            public static long Timer(int nHandle)
            {
                if (m_bTimer[nHandle])
                {
                    long nTime = DateTime.Now.Ticks * 100 / 1000000;
                    return nTime - m_Timer[nHandle];
                }
                return 0;
            }

            /// <summary>
            /// True once at least t units have passed on an active slot; always false for an
            /// inactive slot.
            /// </summary>
            public static bool TimerCheck(int nHandle, long t)
            {
                if (m_bTimer[nHandle])
                {
                    long nTime = DateTime.Now.Ticks * 100 / 1000000;
                    long nElapsed = nTime - m_Timer[nHandle];
                    if (nElapsed < t)
                        return false;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Clock parts read from local time. Each call reads the clock separately, so combining
            /// several calls near a boundary can mix two moments.
            /// </summary>
            public static int GetYear() { return DateTime.Now.Year; }
            public static int GetMonth() { return DateTime.Now.Month; }
            public static int GetDay() { return DateTime.Now.Day; }
            public static int GetHour() { return DateTime.Now.Hour; }
            public static int GetMinute() { return DateTime.Now.Minute; }
            public static int GetSecond() { return DateTime.Now.Second; }

            public static int GetWeek()
            {
                int nWeek;
                try
                {
                    // The "d" format writes the enum's numeric value, so Sunday gives 0 and
                    // Saturday 6.
                    nWeek = int.Parse(DateTime.Now.DayOfWeek.ToString("d"));
                }
                catch
                {
                    nWeek = 0;
                }
                return nWeek;
            }
        }
        #endregion
    }
}
