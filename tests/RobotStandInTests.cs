/*
 * Connects an obroLio client to a RobotStandIn and checks the robot-side requests. These are
 * motion play, status and stop, setting the time and reading it back, battery and remote-control
 * readings, and the serial motor packets the client builds. Every request is followed by
 * wait(5000) before its result is read.
 */
using System;
using System.Linq;
using Robot;
using valvaLia;
using Xunit;

public class RobotStandInTests : IDisposable
{
    readonly RobotStandIn m_robot = new RobotStandIn();
    readonly obroLio m_client = new obroLio();

    public RobotStandInTests()
    {
        // Port 0 lets the system pick a free port, and the client then connects to the port the
        // robot reports.
        m_robot.Start(0);
        Assert.True(m_client.drsock_client_connect("127.0.0.1", m_robot.Port));
    }

    public void Dispose()
    {
        m_client.drsock_client_disconnect();
        m_robot.Stop();
    }

    [Fact]
    public void MotionPlayIsPlayingAndStop()
    {
        Assert.True(m_client.drsock_client_request_motion_play(0, "walk.mot") && m_client.drsock_client_wait(5000));
        Assert.True(m_client.drsock_client_request_motion_is_playing() && m_client.drsock_client_wait(5000));
        Assert.True(m_client.drsock_client_get_is_playing());
        Assert.True(m_client.drsock_client_request_motion_stop() && m_client.drsock_client_wait(5000));
        Assert.True(m_client.drsock_client_request_motion_is_playing() && m_client.drsock_client_wait(5000));
        Assert.False(m_client.drsock_client_get_is_playing());
    }

    [Fact]
    public void SetTimeThenTime()
    {
        var dtTime = new DateTime(2024, 1, 2, 3, 4, 5, 250, DateTimeKind.Utc);
        Assert.True(m_client.drsock_client_request_set_time(dtTime) && m_client.drsock_client_wait(5000));
        Assert.True(m_client.drsock_client_request_time() && m_client.drsock_client_wait(5000));
        // The reply is split into seconds and microseconds. It may trail the sent time, in
        // microseconds, by up to 2 s to allow for the clock running between set and get.
        long nSent = new DateTimeOffset(dtTime).ToUnixTimeMilliseconds() * 1000;
        long nGot = m_client.drsock_client_get_time_sec() * 1000000L + m_client.drsock_client_get_time_usec();
        Assert.InRange(nGot, nSent, nSent + 2000000);
    }

    [Fact]
    public void BatteryAndRemoconReadings()
    {
        Assert.True(m_client.drsock_client_request_battery() && m_client.drsock_client_wait(5000));
        Assert.True(m_client.drsock_client_request_remocon() && m_client.drsock_client_wait(5000));
        Assert.Equal(obroLio._RET_RECEIVE_OK, m_client.drsock_client_packet_status());
        Assert.Equal(new[] { 100, 100, 0, 0 }, new[] { m_client.drsock_client_get_battery_robot(), m_client.drsock_client_get_battery_MID(),
            m_client.drsock_client_get_remocon_length(), m_client.drsock_client_get_remocon_data() });
    }

    [Fact]
    public void MotorMovePacketHoldsTheClippedPositionAndChecksum()
    {
        m_client.drsock_client_serial_motor_set_param(0, 1, 0, 90, -90, 512, 1024, 300);
        m_client.drsock_client_serial_motor_set_cmd_angle(0, 120);     // past the 90 degree limit: 512 + 1024 * 90 / 300 = 819
        // Both motor tests mark the client busy before a serial request. The stop test shows that
        // a later request made without doing this is refused.
        m_client.drsock_client_set_busy();
        Assert.True(m_client.drsock_client_serial_motor_request_move(1120) && m_client.drsock_client_wait(5000));
        Assert.Equal(obroLio._RET_RECEIVE_OK, m_client.drsock_client_packet_status());
        // Bytes 0x33, 0x03 are 819 written low byte first, which is the position clipped at 90
        // degrees. The last byte 0x01 is motor id 1, as given in set_param.
        Assert.Equal(new byte[] { 0xFF, 0xFF, 12, 0xFE, 0x06, 0xA0, 0x5E, 100, 0x33, 0x03, 0x00, 0x01 }, m_robot.LastSerialPacket);
    }

    [Fact]
    public void MotorStopAndResetPacketsReachTheMotors()
    {
        m_client.drsock_client_serial_motor_set_param(0, 1, 0, 90, -90, 512, 1024, 300);
        m_client.drsock_client_serial_motor_set_cmd_angle(0, 0);
        m_client.drsock_client_set_busy();
        Assert.True(m_client.drsock_client_serial_motor_request_stop() && m_client.drsock_client_wait(5000));
        Assert.Equal(new byte[] { 0, 2, 1, 1 }, m_robot.LastSerialPacket.Skip(8));            // position 512, flag stop, id 1
        // No set_busy has been called since the stop, so the move request returns false.
        Assert.False(m_client.drsock_client_serial_motor_request_move(1000));

        m_client.drsock_client_set_busy();
        m_client.drsock_client_serial_motor_reset();
        Assert.True(m_client.drsock_client_wait(5000));
        Assert.Equal(new byte[] { 0xFF, 0xFF, 7, 0xFE, 0x09, 0xF0, 0x0E }, m_robot.LastSerialPacket);
    }
}
