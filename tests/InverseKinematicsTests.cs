/*
 * Checks that CDaldarexInverseKinematics runs a hand-built operation program for a two-link planar
 * arm. The target goes in through SetValue_X and SetValue_Y, and the motor inputs through
 * SetValue_Motor. CalcCode then runs the program, and forward kinematics verifies the resulting
 * joint angles. The data constants 149 = 10² + 7² and 140 = 2 × 10 × 7 are the law-of-cosines
 * terms for links 10 and 7. The solver is driven through static calls, so every solve starts with
 * SetValue_ClearAll.
 */
using System;
using CDaldarexInverseKinematicsFunction;
using Xunit;
using IK = CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics;

public class InverseKinematicsTests
{
    /// <summary>
    /// Packs one command into a long: opcode in bits 0–15, destination slot in bits 16–31, operand
    /// a in bits 32–47 and operand b in bits 48–63. For example, C(3, 4, 2, 2) = 3 | 4&lt;&lt;16 |
    /// 2&lt;&lt;32 | 2&lt;&lt;48.
    /// </summary>
    static long C(int op, int d, int a = 0, int b = 0) => op | (long)d << 16 | (long)a << 32 | (long)b << 48;

    // Two-link planar arm, links 10 and 7: motors 1 (shoulder) and 2 (elbow) in slots 0 and 1,
    // X and Y in slots 2 and 3, intermediates from slot 4.
    static SDaldarexCode_t TwoLinkArm() => new SDaldarexCode_t
    {
        bInit = true,
        nMotor_Max = 2, pnMotor_Number = new[] { 1, 2 },
        nVar_Max = 2, pnVar_Number = new[] { 0, 1 },
        afOperation_Data = new float[] { 10, 7, 149, 140 },
        anOperation_Memory = new float[8],
        alOperation_Cmd = new[] {
            C(3, 4, 2, 2), C(3, 5, 3, 3), C(1, 4, 4, 5), C(0, 5, 2), C(2, 4, 4, 5), C(0, 5, 3),
            C(4, 4, 4, 5), C(10, 1, 4),                                  // elbow = acos((r²-149)/140)
            C(7, 4, 1), C(0, 5, 1), C(3, 4, 4, 5), C(8, 6, 1), C(3, 6, 6, 5), C(0, 5, 0),
            C(1, 6, 6, 5), C(9, 4, 4, 6), C(9, 5, 3, 2), C(2, 0, 5, 4), // shoulder = atan2(y,x) - atan2(7 sin, 10 + 7 cos)
        },
        nCnt_Operation = 18,
    };

    /// <summary>
    /// Clears earlier inputs, sets the target, and supplies 256 motor values that are all 0 except
    /// motor 5 = 42. It then runs the program and returns motors 1, 2 and 5.
    /// </summary>
    static float[] Solve(ref SDaldarexCode_t code, float x, float y, bool setY = true)
    {
        IK.SetValue_ClearAll(ref code);
        IK.SetValue_X(x);
        if (setY) IK.SetValue_Y(y);
        var motors = new float[256];
        motors[5] = 42;
        IK.SetValue_Motor(motors);
        IK.CalcCode(ref code);
        return new[] { IK.GetValue_Motor(1), IK.GetValue_Motor(2), IK.GetValue_Motor(5) };
    }

    static void AssertReaches(float[] m, float x, float y)
    {
        // m[0] is the shoulder angle and m[0] + m[1] is the forearm's absolute angle, both in
        // degrees. The tip must land on (x, y) to 2 decimals.
        double a = m[0] * Math.PI / 180, b = (m[0] + m[1]) * Math.PI / 180;
        Assert.Equal(x, 10 * Math.Cos(a) + 7 * Math.Cos(b), 2);
        Assert.Equal(y, 10 * Math.Sin(a) + 7 * Math.Sin(b), 2);
    }

    [Fact]
    public void TwoLinkArmCodeGivesJointAnglesThatReachTheTarget()
    {
        var code = TwoLinkArm();
        AssertReaches(Solve(ref code, 12, 5), 12, 5);
        AssertReaches(Solve(ref code, -3, 14), -3, 14);
    }

    [Fact]
    public void MotorNotComputedByTheCodeKeepsItsGivenValue()
    {
        var code = TwoLinkArm();
        // Motor 5 is not in pnMotor_Number, so CalcCode leaves the 42 from Solve in place.
        Assert.Equal(42f, Solve(ref code, 12, 5)[2]);
    }

    [Fact]
    public void ClearAllDropsTheEarlierTarget()
    {
        var code = TwoLinkArm();
        Solve(ref code, -3, 14);
        // Y is not set here, so reaching (15, 0) shows that ClearAll dropped the 14 from the
        // earlier target.
        AssertReaches(Solve(ref code, 15, 0, setY: false), 15, 0);
    }
}
