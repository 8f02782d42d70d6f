/*
 * Adds two navigation helpers for DevExpress tree nodes. One descends to the deepest last
 * descendant; the other finds the previous node at the same level, falling back to the parent's
 * predecessor.
 */
using System;

using DevExpress.XtraTreeList.Nodes;

namespace RenleRix.LawyerReadDigitalDossier.Client {
    /// <summary>
    /// 扩展 TreeListNode 原型对象
    /// </summary>
    public static class TreeListNodeLoopExtend {

        /// <summary>
        /// 获取子目录中最后一个子节点
        /// </summary>
        /// <param name="node">节点</param>
        /// <returns></returns>
        /// <remarks>
        ///     子目录中最后一个子节点
        ///     
        ///     1、目录1
        ///         1.1 目录2
        ///             1.1.1 目录3
        ///                 该方法返回 目录3
        /// </remarks>
        public static TreeListNode ChildLastNode(this TreeListNode node) {

            if(node == null)
                return null;

            // Follows the last child at each level. For A with children B and C, where C has child
            // D, the walk goes A to C to D and returns D; a childless node returns itself.
            var result = node.Nodes.LastNode;
            if(result != null)
                return result.ChildLastNode();

            return node;
        }

        /// <summary>
        /// 获取当前层级中的前一个节点
        /// </summary>
        /// <param name="node">节点</param>
        /// <returns></returns>
        /// <remarks>
        ///     当前层级中的前一个节点；若为同级首个节点，则取父节点的前一个节点
        /// </remarks>
        public static TreeListNode CurrentLevelBeforeNode(this TreeListNode node) {

            if(node == null)
                return null;

            // A node that is its own RootNode is at the top level, so its siblings come from the
            // TreeList's root collection.
            if(node.RootNode == node) {
                if(node.TreeList.Nodes.FirstNode == node) {
                    return null;
                }
                else {
                    return node.TreeList.Nodes[node.TreeList.Nodes.IndexOf(node) - 1];
                }
            }
            else {
                if(node.ParentNode.Nodes.FirstNode == node) {
                    // The first child has no earlier sibling, so the parent's predecessor is
                    // returned, not the parent. With roots R1 and R2, where R2 has children X and
                    // Y: Y gives X, X gives R1, and R1 gives null.
                    return node.ParentNode.CurrentLevelBeforeNode();
                }
                else {
                    return node.ParentNode.Nodes[node.ParentNode.Nodes.IndexOf(node) - 1];
                }
            }
        }
    }
}
