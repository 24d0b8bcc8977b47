using System.Collections.Generic;

namespace pelviria
{
    /// <summary>
    /// A choice. Answers (titles) and ChildSentenceNodes are parallel lists: answer i leads to
    /// ChildSentenceNodes[i].
    /// </summary>
    public class AnswerNode : Node
    {
        public List<string> Answers = new List<string>();
        public List<SentenceNode> ChildSentenceNodes = new List<SentenceNode>();
    }
}
