/*
 * Pairs an object with the nodes attached to it, holding up to two nodes in a small array and
 * moving them to an ArrayList when a third is added. Once the ArrayList is in use it stays in use,
 * even if nodes are later removed.
 */
using System;
using System.Collections;

namespace Devart.Shell.Utils
{
	public class NodeSite
	{
		private object	nodeObject;
		private INode[] firstNodes = new INode[1];
		private ArrayList nodes;
		private int nodeCount;

		public NodeSite(object nodeObject, INode node)
		{
			this.nodeObject = nodeObject;
			firstNodes[0] = node;
			if (node != null){
				nodeCount = 1;
			}
		}

		public object NodeObject
		{
			get { return nodeObject; }
		}

		public INode this[int index]
		{
			get{ 
				// Checked against nodeCount, not the array length, because slots past the count
				// can hold null.
				if (index >= nodeCount){
					throw new ArgumentOutOfRangeException("index");
				}

				if (nodes == null){
					return firstNodes[index];
				}
				return (INode)nodes[index];
			}
		}

		public int NodeCount
		{
			get { return nodeCount; }
		}

		public void AddNode(INode node)
		{
			if (nodes == null){
				// The one-slot array from the constructor grows to two slots on the second add.
				if (nodeCount < 2){
					if (nodeCount == firstNodes.Length){
						INode firstNode = firstNodes[0];
						firstNodes = new INode[2];
						firstNodes[0] = firstNode;
					}
					firstNodes[nodeCount] = node;
				}else{
					nodes = new ArrayList(firstNodes);
					firstNodes = null;
					nodes.Add(node);
				}
			}else{
				nodes.Add(node);
			}
			nodeCount++;
		}

		public void RemoveNode(INode node)
		{	
			if (nodes == null){
				if (nodeCount == 1){
					if (firstNodes[0] == node){
						firstNodes[0] = null;
						nodeCount--;
						return;
					}
				}else if (nodeCount == 2){
					// Removing the first of two shifts the second down to slot 0; a node that is
					// not held is ignored.
					if (firstNodes[0] == node){
						firstNodes[0] = firstNodes[1];
						firstNodes[1] = null;
						nodeCount--;
						return;
					}
	
					if (firstNodes[1] == node){
						firstNodes[1] = null;
						nodeCount--;
						return;
					}
				}
			}else{
				int index = nodes.IndexOf(node);
				if (index >= 0){
					nodes.RemoveAt(index);
					nodeCount--;
				}
			}
		}
	}
}
