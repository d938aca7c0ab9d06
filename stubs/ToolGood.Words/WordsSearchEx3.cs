// 代替 ToolGood.Words（NuGet 包，此处无法获取）中的 WordsSearchEx3 / WordsSearchResult：
// 只实现 Lanravia 调用的成员（SetKeywords、FindAll 及结果的 Keyword）。
using System.Collections.Generic;
using System.Linq;

namespace ToolGood.Words
{
    /// <summary>
    /// 查找结果
    /// </summary>
    public class WordsSearchResult
    {
        public WordsSearchResult(string keyword)
        {
            Keyword = keyword;
        }

        /// <summary>
        /// 关键词
        /// </summary>
        public string Keyword { get; private set; }
    }

    /// <summary>
    /// 多关键词查找
    /// </summary>
    public class WordsSearchEx3
    {
        private List<string> _keywords = new List<string>();

        /// <summary>
        /// 设置关键词
        /// </summary>
        public void SetKeywords(ICollection<string> keywords)
        {
            _keywords = (keywords ?? new string[0]).Where(k => !string.IsNullOrEmpty(k)).ToList();
        }

        /// <summary>
        /// 查找文本中出现的关键词
        /// </summary>
        public List<WordsSearchResult> FindAll(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new List<WordsSearchResult>();
            }
            return _keywords.Where(k => text.Contains(k)).Select(k => new WordsSearchResult(k)).ToList();
        }
    }
}
