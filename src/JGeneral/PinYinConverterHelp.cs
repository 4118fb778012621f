/*
 * Turns Chinese text into toneless lowercase pinyin by where each character sits in the GB2312
 * code table. Each character's two-byte code is binary-searched among the codes of the first
 * character of every syllable segment, and the syllable of the segment it falls in is appended.
 * Starts and Syllables must line up one for one, and the start codes must ascend for the search to
 * work. Characters outside the covered range are passed through, lowercased.
 */
using System;
using System.Linq;
using System.Text;

namespace JGeneral
{
    /// <summary>
    /// 汉字转拼音: GB2312 的一级汉字按拼音排列, 一个字的拼音即其编码所在音节段的音节
    /// </summary>
    public class PinYinConverterHelp
    {
        /// <summary>
        /// 各音节在 GB2312 一级汉字中的第一个字, 与 Syllables 一一对应
        /// </summary>
        private const string Starts = "啊埃鞍肮凹芭白斑邦苞杯奔崩逼鞭标鳖彬兵玻哺擦猜餐苍操厕层插拆搀昌超车郴撑吃充抽初揣川疮吹春戳疵聪凑粗蹿摧村磋搭呆耽当刀德"
            + "蹬堤颠碉跌丁丢东兜督端堆墩掇蛾恩而发藩坊菲芬丰佛夫噶该干冈篙哥给根耕工钩辜刮乖棺光瑰辊锅哈骸酣夯壕呵嘿痕哼轰喉呼花槐欢荒"
            + "灰荤豁击嘉歼僵蕉揭巾荆炯揪鞠捐撅均喀咯刊康考坷肯坑空抠枯夸块宽匡亏坤括垃莱蓝琅捞勒雷棱厘俩联粮撩列琳玲溜龙楼芦驴峦掠抡萝"
            + "妈埋瞒芒猫么玫门萌眯棉苗蔑民明谬摸谋拇拿氖南囊挠呢馁嫩能妮蔫娘鸟捏您柠牛脓奴女暖虐挪哦欧啪拍攀乓抛呸喷砰坯篇飘撇拼乒坡剖"
            + "扑期掐牵枪橇切钦青琼秋趋圈缺裙然瓤饶惹壬扔日戎揉茹软蕊闰若撒腮三桑搔瑟森僧莎筛珊墒梢奢砷声师收蔬刷摔栓霜谁吮说斯松搜苏酸"
            + "虽孙蓑塌胎坍汤掏特藤梯天挑贴厅通偷凸湍推吞拖挖歪豌汪威瘟嗡挝巫昔瞎掀相萧楔薪星兄休墟轩靴勋压焉殃邀椰一茵英哟拥幽迂鸳曰耘"
            + "匝栽咱赃遭责贼怎增扎摘瞻樟招遮珍蒸芝中舟珠抓爪专桩椎谆捉兹鬃邹租钻嘴尊昨";

        /// <summary>
        /// Space-separated and split once at load into SyllableList; entry i is the pinyin of the
        /// segment that begins with character i of Starts.
        /// </summary>
        private const string Syllables = "a ai an ang ao ba bai ban bang bao bei ben beng bi bian biao bie bin bing bo bu ca cai can cang cao ce ceng "
            + "cha chai chan chang chao che chen cheng chi chong chou chu chuai chuan chuang chui chun chuo ci cong cou cu "
            + "cuan cui cun cuo da dai dan dang dao de deng di dian diao die ding diu dong dou du duan dui dun duo e en er fa "
            + "fan fang fei fen feng fou fu ga gai gan gang gao ge gei gen geng gong gou gu gua guai guan guang gui gun guo "
            + "ha hai han hang hao he hei hen heng hong hou hu hua huai huan huang hui hun huo ji jia jian jiang jiao jie jin "
            + "jing jiong jiu ju juan jue jun ka kai kan kang kao ke ken keng kong kou ku kua kuai kuan kuang kui kun kuo la "
            + "lai lan lang lao le lei leng li lia lian liang liao lie lin ling liu long lou lu lv luan lve lun luo ma mai "
            + "man mang mao me mei men meng mi mian miao mie min ming miu mo mou mu na nai nan nang nao ne nei nen neng ni "
            + "nian niang niao nie nin ning niu nong nu nv nuan nve nuo o ou pa pai pan pang pao pei pen peng pi pian piao "
            + "pie pin ping po pou pu qi qia qian qiang qiao qie qin qing qiong qiu qu quan que qun ran rang rao re ren reng "
            + "ri rong rou ru ruan rui run ruo sa sai san sang sao se sen seng sha shai shan shang shao she shen sheng shi "
            + "shou shu shua shuai shuan shuang shui shun shuo si song sou su suan sui sun suo ta tai tan tang tao te teng ti "
            + "tian tiao tie ting tong tou tu tuan tui tun tuo wa wai wan wang wei wen weng wo wu xi xia xian xiang xiao xie "
            + "xin xing xiong xiu xu xuan xue xun ya yan yang yao ye yi yin ying yo yong you yu yuan yue yun za zai zan zang "
            + "zao ze zei zen zeng zha zhai zhan zhang zhao zhe zhen zheng zhi zhong zhou zhu zhua zhuai zhuan zhuang zhui "
            + "zhun zhuo zi zong zou zu zuan zui zun zuo";

        private static readonly Encoding Gb2312 = Encoding.GetEncoding("GB2312");
        /// <summary>
        /// Built once, in the order of Starts; Array.BinarySearch below relies on these codes
        /// ascending.
        /// </summary>
        private static readonly int[] StartCodes = Starts.Select(Code).ToArray();
        private static readonly string[] SyllableList = Syllables.Split(' ');

        /// <summary>
        /// 全拼(小写, 不带声调, ü 写作 v): 一级汉字取其拼音, 其他字符原样(字母小写)
        /// </summary>
        public static string GetTotalPingYin(string Name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in Name ?? string.Empty)
            {
                int code = Code(c);
                // Only codes from the first segment's start up to 0xD7F9 are converted. Characters
                // that do not encode to two bytes, such as ASCII, get 0 from Code and so take the
                // else branch.
                if (code >= StartCodes[0] && code <= 0xD7F9)
                {
                    int i = Array.BinarySearch(StartCodes, code);
                    // A miss returns the complement of the insertion point, so ~i - 1 is the
                    // segment whose start lies just below the code. For example, a code between
                    // StartCodes[1] and StartCodes[2] gives ~2, hence index 1, "ai". Because code
                    // ≥ StartCodes[0], the index is never negative.
                    sb.Append(SyllableList[i < 0 ? ~i - 1 : i]);
                }
                else
                {
                    sb.Append(char.ToLowerInvariant(c));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Big-endian value of the character's GB2312 bytes when there are exactly two: bytes 0xB5
        /// and 0xC4 give 0xB5C4 (46532). Any other length gives 0.
        /// </summary>
        private static int Code(char c)
        {
            byte[] b = Gb2312.GetBytes(c.ToString());
            return b.Length == 2 ? b[0] * 256 + b[1] : 0;
        }
    }
}
