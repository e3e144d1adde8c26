namespace Models.DBModels
{
    /// <summary>
    /// 产品批次明细基础信息
    /// </summary>
    public class t_kc_batch_detail : BaseModel
    {

    }
}
