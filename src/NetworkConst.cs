using System;

/// <summary>
/// Exception is 0, so a default value reads as Exception.
/// </summary>
public enum DisType
{
    Exception = 0,
    Disconnect = 1,
}
 
public enum Gender
{
    /// <summary>
    /// 未知
    /// </summary>
    UNKNOW = 0,
    /// <summary>
    /// 男性
    /// </summary>
    MALE = 1,
    /// <summary>
    /// 女性
    /// </summary>
    FEMALE = 2
}
