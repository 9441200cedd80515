using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 评估报告
    /// </summary>
    public interface IAssessmentReport : IPoolItem,IDispose
    {
        /// <summary>
        /// 录音文件从web拿到的地址
        /// </summary>
        string AudioUrl { set; get; }
        /// <summary>
        /// 从web获取到的录音文件转成byte[]格式。
        /// </summary>
        byte[] RecordingSoundByte { get; set; }

        /// <summary>
        /// 不匹配的数量
        /// </summary>
        int MismatchCount { get; set; }

        /// <summary>
        /// 2-填空句子;3-情景问答;4-主题评估
        /// </summary>
        int EvalType { get; set; }

        /// <summary>
        /// 评测总得分。仅当levalType为4时有该级别。
        /// <para>这个应该用来显示在最右上角的积分</para>
        /// </summary>
        float SuggestedScore { get; set; }

        /// <summary>
        /// 评测总准确度。
        /// </summary>
        float PronAccuracy { get; set; }

        /// <summary>
        /// 评测总完整度。
        /// </summary>
        float PronCompletion { get; set; }

        /// <summary>
        /// 总流利度
        /// </summary>
        float PronFluency { get; set; }

        /// <summary>
        /// 评测的单词标记。
        /// <para>0：完全错误(相当于吞音),准确度小于20分</para>
        /// <para>1：有发音或部分正确,准确度在20-40之间</para>
        /// <para>2：发音正确,准确度在60-80之间</para>
        /// <para>3: 发音标准,准确度大于或等于80</para>
        /// </summary>
        int MatchTag { get; set; }

        /// <summary>
        /// 详细的每个字的表现
        /// </summary>
        List<ReportWord> ReportWords { get; set; }

        /// <summary>
        /// 每个字对应的音素节点的信息
        /// </summary>
        List<ReportPhoneInfo> ReportPhones { get; set; }

        /// <summary>
        /// 填空句的时候才有的信息：
        /// "ParseWordPhone":[
	    ///     {
		///        "token":"I",
		///        "first_tone":5,
        ///        "phone_info":"0:0.11|-1:0.2"
        ///     }
	    /// ]
        /// </summary>
        List<ParseWordPhone> ParseWordPhone { get; set; }

        /// <summary>
        /// 语速
        /// 英文平均语速 = 文本总的单词数量/音频时长
        /// 中文语速取决于报告中单词或者句子的总个数。
        /// </summary>
        float speechRate { get; set; }

        /// <summary>
        /// 停顿次数，也是用来保存音频的一个坐标。
        /// </summary>
        int pauseCount { get; set; }

        /// <summary>
        /// 清空所有信息
        /// </summary>
        void Init();

        /// <summary>
        /// 目前获取录音使用的方法
        /// </summary>
        /// <returns></returns>
        AudioClip GetAudioClip();

        /// <summary>
        /// 从服务器拿到录音需要调用此方法才能获取
        /// </summary>
        void GetClipFromWebToBytes(AudioClip clip);
    }

}
