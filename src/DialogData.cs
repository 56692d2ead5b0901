using UnityEngine;

/// <summary>
/// One line of character dialogue with how it is shown.
/// </summary>
public class DialogData
{
    /// <summary>
    /// 语音播放路径
    /// </summary>
    public string m_SoundFilePath;

    /// <summary>
    /// 表现持续时间
    /// </summary>
    public float m_Duration;

    /// <summary>
    /// 头像显示的文件路径
    /// </summary>
    public string m_HeadIcon;

    /// <summary>
    /// 角色名称
    /// </summary>
    public string m_Name;

    /// <summary>
    /// 文字表现的内容
    /// </summary>
    public string m_Content;

    /// <summary>
    /// 表现形式
    /// </summary>
    public DialogManager.DISPLAY_TYPE m_DiaplayType;

    /// <summary>
    /// 内容文字大小
    /// </summary>
    public int m_ContentFontSize;

    /// <summary>
    /// 角色名称文本大小
    /// </summary>
    public int m_NameFontSize;

    /// <summary>
    /// 内容文本是否有阴影
    /// </summary>
    public bool m_ContentShadow;

    /// <summary>
    /// 角色名称文字是否有阴影
    /// </summary>
    public bool m_NameShadow;

    /// <summary>
    /// 角色文本是否有外边框
    /// </summary>
    public bool m_ContentOutline;

    /// <summary>
    /// 角色名称文本是否有外边框
    /// </summary>
    public bool m_NameOutline;
}
