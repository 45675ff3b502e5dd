/*
 * Plain value types holding 2D string and float tables plus an operation record; they hold data
 * and run no logic.
 */
using System; 

namespace CDaldarexInverseKinematicsFunction
{
    public struct SDhT_Str_t
    {
        public string[,] aStrT;
    }

    public struct SDhT_t
    {
        public float[,] afT;
    }

    /// <summary>
    /// Copying this struct copies only the array references, so the copies share the same arrays.
    /// </summary>
    public struct SDaldarexCode_t
    {
        public bool bInit;
        public int nCnt_Operation;
        public long[] alOperation_Cmd;
        public Single[] anOperation_Memory;
        public Single[] afOperation_Data;
        public int nMotor_Max;
        public int[] pnMotor_Number;
        public int nVar_Max;
        public int[] pnVar_Number;
    }
}
