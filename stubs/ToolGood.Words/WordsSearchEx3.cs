// 代替 ToolGood.Words（NuGet 包，此处无法获取）中的 WordsSearchEx3 / WordsSearchResult：
// 只实现 Lanravia 调用的成员（SetKeywords、FindAll），用 Aho-Corasick 自动机做多关键词查找。
using System.Collections.Generic;

namespace ToolGood.Words
{
    /// <summary>
    /// 查找结果
    /// </summary>
    public class WordsSearchResult
    {
        public WordsSearchResult(string keyword, int start, int end, int index)
        {
            Keyword = keyword;
            Start = start;
            End = end;
            Index = index;
        }

        /// <summary>
        /// 开始位置
        /// </summary>
        public int Start { get; private set; }

        /// <summary>
        /// 结束位置（含）
        /// </summary>
        public int End { get; private set; }

        /// <summary>
        /// 关键词
        /// </summary>
        public string Keyword { get; private set; }

        /// <summary>
        /// 关键词在SetKeywords列表中的序号
        /// </summary>
        public int Index { get; private set; }
    }

    /// <summary>
    /// 多关键词查找
    /// </summary>
    public class WordsSearchEx3
    {
        private class Node
        {
            public readonly Dictionary<char, Node> Next = new Dictionary<char, Node>();
            public Node Fail;
            public readonly List<int> Outputs = new List<int>();
        }

        private Node _root = new Node();
        private List<string> _keywords = new List<string>();

        /// <summary>
        /// 设置关键词
        /// </summary>
        public void SetKeywords(ICollection<string> keywords)
        {
            _keywords = new List<string>(keywords ?? new string[0]);
            _root = new Node();
            for (int i = 0; i < _keywords.Count; i++)
            {
                if (string.IsNullOrEmpty(_keywords[i]))
                {
                    continue;
                }
                var node = _root;
                foreach (var c in _keywords[i])
                {
                    if (!node.Next.TryGetValue(c, out var child))
                    {
                        child = new Node();
                        node.Next[c] = child;
                    }
                    node = child;
                }
                node.Outputs.Add(i);
            }
            // 按层建立失败指针
            var queue = new Queue<Node>();
            foreach (var child in _root.Next.Values)
            {
                child.Fail = _root;
                queue.Enqueue(child);
            }
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                foreach (var pair in node.Next)
                {
                    var fail = node.Fail;
                    while (fail != null && !fail.Next.ContainsKey(pair.Key))
                    {
                        fail = fail.Fail;
                    }
                    pair.Value.Fail = fail == null ? _root : fail.Next[pair.Key];
                    pair.Value.Outputs.AddRange(pair.Value.Fail.Outputs);
                    queue.Enqueue(pair.Value);
                }
            }
        }

        /// <summary>
        /// 查找文本中出现的全部关键词
        /// </summary>
        public List<WordsSearchResult> FindAll(string text)
        {
            var result = new List<WordsSearchResult>();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            var node = _root;
            for (int i = 0; i < text.Length; i++)
            {
                while (node != _root && !node.Next.ContainsKey(text[i]))
                {
                    node = node.Fail;
                }
                if (node.Next.TryGetValue(text[i], out var next))
                {
                    node = next;
                }
                foreach (var index in node.Outputs)
                {
                    var keyword = _keywords[index];
                    result.Add(new WordsSearchResult(keyword, i - keyword.Length + 1, i, index));
                }
            }
            return result;
        }
    }
}
