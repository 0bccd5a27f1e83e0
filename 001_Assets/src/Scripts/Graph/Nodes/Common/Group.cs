using System.Collections.Generic;

namespace flowgraph.nodes.common
{


[System.Serializable]
    [FlowgraphNode("Group")]
    public class Group : Node
    {

        /// <summary>
        /// A description for this node
        /// </summary>
        public string description;
        /// <summary>
        /// Determines wether this node encapsulates other nodes. It's a reflection of this class purpose, which
        /// ment to only store nodes.
        /// </summary>
        public bool isClosed;
        /// <summary>
        /// The list containing all nodes in this group
        /// </summary>
        public List<Node> nodes;

    }
}
