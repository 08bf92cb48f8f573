using UnityEngine;
/// <summary>
/// <para>账号类型</para> 
/// </summary> 
public enum AccountType
{
    /// <summary>
    /// 匿名账号
    /// </summary>
    ANONYMOUS = 0,

    /// <summary>
    /// 正式账号
    /// </summary>
    REGISTERED = 1,

    /// <summary>
    /// 新浪微博账号
    /// </summary>
    SINA_WEIBO = 2,

    /// <summary>
    /// QQ账号
    /// </summary>
    QQ = 3,

    /// <summary>
    /// QQ微博账号
    /// </summary>
    QQ_WEIBO = 4,

    /// <summary>
    /// 91\啊哈账号
    /// </summary>
    ND91 = 5,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE1 = 11,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE2 = 12,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE3 = 13,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE4 = 14,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE5 = 15,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE6 = 16,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE7 = 17,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE8 = 18,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE9 = 19,

    /// <summary>
    /// 自定义账号类型
    /// </summary>
    TYPE10 = 20
}
