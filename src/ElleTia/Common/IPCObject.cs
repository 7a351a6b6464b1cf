/*
 * Carries matrix, point and curve data plus an update time; deriving from MarshalByRefObject lets
 * another application domain use an instance by reference through remoting.
 */
using System;
using System.Collections.Generic;


using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;






namespace ElleTia.Common
{
    // DEBUG 用のIPC、共有オブジェクト。
    public class IPCObject : MarshalByRefObject
    {
        public DateTime LastUpdate { get; set; }
        public float[,] Matrix { get; set; }
        public List<float[]> PointList { get; set; }
        public List<List<float[]>> CurveList { get; set; }

        

    }


}
