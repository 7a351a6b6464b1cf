/*
 * Reports whether any of the given arguments is null, which MatrixBitmapConverter.SuperImpose uses
 * to return early.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ElleTia.Framework
{
    /// <summary>
    /// エラーなどでクラッシュしないための工夫。
    /// </summary>
    public static class AvoidAbort
    {
        #region 指定された引数にnullが含まれていないかをチェック

        /// <summary>
        /// A call with no arguments returns false.
        /// </summary>
        public static bool ContainsNull(params object[] args)
        {
            List<object> list = args.ToList();

            if (list.Contains(null))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
