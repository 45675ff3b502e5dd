using System;

namespace CDaldarexInverseKinematicsFunction
{
    /// <summary>
    /// Runs a compiled SDaldarexCode_t on the target and motor values given by the setters.
    /// Memory (anOperation_Memory): slots 0..nMotor_Max-1 hold the motors pnMotor_Number[i]
    /// (loaded with their given values, written back after the run); the next nVar_Max slots hold
    /// the variables pnVar_Number[i] (0 = X, 1 = Y, 2 = Z); the rest are free for intermediates.
    /// Each command of alOperation_Cmd is one long: bits 0-15 the operation, 16-31 the destination
    /// slot d, 32-47 the first operand a, 48-63 the second operand b.
    /// Operations: 0 M[d] = afOperation_Data[a], 1 add M[a] + M[b], 2 sub M[a] - M[b],
    /// 3 mul, 4 div, 5 neg -M[a], 6 sqrt, 7 sin, 8 cos, 9 atan2(M[a], M[b]), 10 acos, 11 asin;
    /// angles in degrees.
    /// </summary>
    public class CDaldarexInverseKinematics
    {
        private static float[] m_afTarget = new float[3];
        private static float[] m_afMotor = new float[256];

        public static void SetValue_ClearAll(ref SDaldarexCode_t SCode)
        {
            Array.Clear(m_afTarget, 0, m_afTarget.Length);
            Array.Clear(m_afMotor, 0, m_afMotor.Length);
            if (SCode.anOperation_Memory != null)
                Array.Clear(SCode.anOperation_Memory, 0, SCode.anOperation_Memory.Length);
        }

        public static void SetValue_X(float fX) { m_afTarget[0] = fX; }
        public static void SetValue_Y(float fY) { m_afTarget[1] = fY; }
        public static void SetValue_Z(float fZ) { m_afTarget[2] = fZ; }

        public static void SetValue_Motor(float[] afMotor)
        {
            Array.Copy(afMotor, m_afMotor, Math.Min(afMotor.Length, m_afMotor.Length));
        }

        public static float GetValue_Motor(int nMotor)
        {
            return m_afMotor[nMotor];
        }

        public static void CalcCode(ref SDaldarexCode_t SCode)
        {
            if (!SCode.bInit)
                return;

            float[] afMem = SCode.anOperation_Memory;
            for (int i = 0; i < SCode.nMotor_Max; i++)
                afMem[i] = m_afMotor[SCode.pnMotor_Number[i]];
            for (int i = 0; i < SCode.nVar_Max; i++)
                afMem[SCode.nMotor_Max + i] = m_afTarget[SCode.pnVar_Number[i]];

            const double dR2D = 180.0 / Math.PI;
            for (int i = 0; i < SCode.nCnt_Operation; i++)
            {
                long lCmd = SCode.alOperation_Cmd[i];
                int nOp = (int)(lCmd & 0xFFFF);
                int nD = (int)((lCmd >> 16) & 0xFFFF);
                int nA = (int)((lCmd >> 32) & 0xFFFF);
                int nB = (int)((lCmd >> 48) & 0xFFFF);
                if (nOp == 0)
                {
                    afMem[nD] = SCode.afOperation_Data[nA];
                    continue;
                }
                double dA = afMem[nA], dB = afMem[nB];
                switch (nOp)
                {
                    case 1: afMem[nD] = (float)(dA + dB); break;
                    case 2: afMem[nD] = (float)(dA - dB); break;
                    case 3: afMem[nD] = (float)(dA * dB); break;
                    case 4: afMem[nD] = (float)(dA / dB); break;
                    case 5: afMem[nD] = (float)(-dA); break;
                    case 6: afMem[nD] = (float)Math.Sqrt(dA); break;
                    case 7: afMem[nD] = (float)Math.Sin(dA / dR2D); break;
                    case 8: afMem[nD] = (float)Math.Cos(dA / dR2D); break;
                    case 9: afMem[nD] = (float)(Math.Atan2(dA, dB) * dR2D); break;
                    case 10: afMem[nD] = (float)(Math.Acos(dA) * dR2D); break;
                    case 11: afMem[nD] = (float)(Math.Asin(dA) * dR2D); break;
                }
            }

            for (int i = 0; i < SCode.nMotor_Max; i++)
                m_afMotor[SCode.pnMotor_Number[i]] = afMem[i];
        }
    }
}
