/*
 * Uses obroLio as a client over loopback twice. First it goes against an obroLio server on port
 * 47101 for login, a file download, the file list and an upload. Then it goes against RobotStandIn
 * on port 47102 for heartbeat, clock, battery, motion and serial motor requests. Each request is
 * followed by drsock_client_wait with a 5000 ms limit before any getter is read. Status gives "no
 * answer" when that wait returns false, and the packet status text otherwise.
 */
using System;
using System.IO;
using System.Linq;
using Robot;
using valvaLia;

// obroLio's client against obroLio's own server (files) and against the robot stand-in (the rest), on 127.0.0.1.
static class Program
{
    static string Status(obroLio client, bool bAnswered)
    {
        return bAnswered ? obroLio.drsock_client_packet_status_tostring(client.drsock_client_packet_status()) : "no answer";
    }

    static int Main()
    {
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);   // the server keeps master/ and user/ here
        Console.WriteLine("folder: " + Directory.GetCurrentDirectory());

        var server = new obroLio();
        var client = new obroLio();
        server.drsock_server_start("127.0.0.1", 47101);
        client.drsock_client_connect("127.0.0.1", 47101);

        client.drsock_client_request_auth("test", "1234");
        client.drsock_client_wait(5000);
        Console.WriteLine("auth: " + client.drsock_client_is_auth());

        string strPc = Path.GetTempFileName();
        File.WriteAllText(strPc, "motion data 0123456789");
        // The download sends the temporary PC file to the server as hello.mot under list 0; the
        // upload below is checked by comparing motion/master/hello.mot with this same file.
        client.drsock_client_request_file_download(0, strPc, "hello.mot");
        Console.WriteLine("download hello.mot: " + Status(client, client.drsock_client_wait(5000)));

        client.drsock_client_request_filelist(0);
        client.drsock_client_wait(5000);
        // Each name is trimmed of trailing NUL characters before joining.
        Console.WriteLine("master files: " + string.Join(", ", Enumerable.Range(0, client.drsock_client_get_FileList_Count(0))
            .Select(i => client.drsock_client_get_FileList(0, i).TrimEnd('\0'))));

        client.drsock_client_request_file_upload(0, "hello.mot");
        client.drsock_client_wait(5000);
        byte[] pbyteUp = File.ReadAllBytes("motion/master/hello.mot");
        Console.WriteLine("upload hello.mot: " + pbyteUp.Length + " bytes, same as sent: " + pbyteUp.SequenceEqual(File.ReadAllBytes(strPc)));
        File.Delete(strPc);

        client.drsock_client_disconnect();
        server.drsock_server_stop();

        var robotStandIn = new RobotStandIn();
        robotStandIn.Start(47102);
        var robot = new obroLio();
        robot.drsock_client_connect("127.0.0.1", 47102);

        robot.drsock_client_request_heartbeat();
        Console.WriteLine("heartbeat: " + Status(robot, robot.drsock_client_wait(5000)));

        robot.drsock_client_request_set_time(DateTime.Now);
        Console.WriteLine("set time: " + Status(robot, robot.drsock_client_wait(5000)));
        robot.drsock_client_request_time();
        robot.drsock_client_wait(5000);
        // The clock comes back as Unix seconds plus a microsecond part, shown here in local time.
        Console.WriteLine("time: " + DateTimeOffset.FromUnixTimeSeconds(robot.drsock_client_get_time_sec()).ToLocalTime().DateTime
            + " + " + robot.drsock_client_get_time_usec() + " usec");

        robot.drsock_client_request_battery();
        robot.drsock_client_wait(5000);
        Console.WriteLine("battery: robot " + robot.drsock_client_get_battery_robot() + ", MID " + robot.drsock_client_get_battery_MID());

        robot.drsock_client_request_motion_play(0, "hello.mot");
        Console.WriteLine("motion play: " + Status(robot, robot.drsock_client_wait(5000)));
        robot.drsock_client_request_motion_is_playing();
        robot.drsock_client_wait(5000);
        Console.WriteLine("is playing: " + robot.drsock_client_get_is_playing());
        robot.drsock_client_request_motion_stop();
        Console.WriteLine("stop: " + Status(robot, robot.drsock_client_wait(5000)));
        // The is-playing query is repeated after stop so that both states are printed.
        robot.drsock_client_request_motion_is_playing();
        robot.drsock_client_wait(5000);
        Console.WriteLine("is playing: " + robot.drsock_client_get_is_playing());

        // The parameters and the target angle for motor 0 are set first, then the move request
        // goes out; the serial packet it produces is shown in hex from
        // RobotStandIn.LastSerialPacket.
        robot.drsock_client_serial_motor_set_param(0, 1, 0, 90, -90, 512, 1024, 300);
        robot.drsock_client_serial_motor_set_cmd_angle(0, 45);
        robot.drsock_client_set_busy();
        robot.drsock_client_serial_motor_request_move(1120);
        // LastSerialPacket can be null if no packet arrived, so an empty array is printed instead.
        Console.WriteLine("motor move: " + Status(robot, robot.drsock_client_wait(5000)) + ", packet "
            + BitConverter.ToString(robotStandIn.LastSerialPacket ?? new byte[0]));

        robot.drsock_client_disconnect();
        robotStandIn.Stop();
        return 0;
    }
}
