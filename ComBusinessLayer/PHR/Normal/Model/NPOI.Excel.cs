using Microsoft.Office.Interop.Excel;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace PHR.Normal.Model
{
}
