/*
 * Stores land GameObjects under their string ids in a character trie, supporting exact lookup and
 * a capped depth-first listing of the ids under a prefix. Matching is case-sensitive, so callers
 * normalise case before inserting or searching.
 */
using System.Collections.Generic;
/// <summary>
/// Each node stands for one character position; Id and LandObject only matter on nodes where
/// IsEndOfId is true.
/// </summary>
public class TrieNode
{
    public Dictionary<char, TrieNode> Children { get; set; }
    public UnityEngine.GameObject LandObject { get; set; }
    public string Id { get; set; }
    public bool IsEndOfId { get; set; }

    public TrieNode()
    {
        Children = new Dictionary<char, TrieNode>();
        LandObject = null;
        Id = null;
        IsEndOfId = false;
    }
}

public class Trie
{
    private readonly TrieNode _root;

    public Trie()
    {
        _root = new TrieNode();
    }

    public void Insert(string id, UnityEngine.GameObject landObject)
    {
        TrieNode currentNode = _root;
        foreach (var c in id)
        {
            if (!currentNode.Children.ContainsKey(c))
            {
                currentNode.Children[c] = new TrieNode();
            }
            currentNode = currentNode.Children[c];
        }
        // Inserting an id that already exists overwrites its object; an empty id marks the root
        // itself as an entry.
        currentNode.IsEndOfId = true;
        currentNode.LandObject = landObject;
        currentNode.Id = id;
    }

    public UnityEngine.GameObject FindLandObjectByString(string id)
    {
        TrieNode currentNode = _root;
        foreach (var c in id)
        {
            if (!currentNode.Children.ContainsKey(c))
            {
                return null; // ID not found in the tree
            }

            currentNode = currentNode.Children[c];
        }

        // A path that exists only as part of a longer id, such as "a1" when only "a12" was
        // inserted, ends here and yields null.
        if (!currentNode.IsEndOfId)
        {
            return null; // ID not fully inserted in the tree
        }

        return currentNode.LandObject; // Retrieve the GameObject associated with the ID
    }

    public List<string> SearchPrefix(string prefix, int maxResults)
    {
        TrieNode currentNode = _root;
        List<string> results = new List<string>();

        foreach (var c in prefix)
        {
            if (!currentNode.Children.ContainsKey(c))
            {
                return results; // Prefix doesn't have any matching IDs
            }

            currentNode = currentNode.Children[c];
        }

        // With an empty prefix the walk starts at the root and lists ids from the whole trie.
        DFS(currentNode, results, maxResults); // Perform depth-first search to retrieve matching IDs
        return results;
    }

    /// <summary>
    /// The count is checked on entry before at most one id is added, so results never exceed
    /// maxResults and a cap of 0 yields nothing. A node's own id comes before its descendants': ids
    /// a1, a12 and b3 with prefix a1 give a1 then a12, in child-dictionary enumeration order, not
    /// sorted.
    /// </summary>
    private void DFS(TrieNode node, List<string> results, int maxResults)
    {
        if (results.Count >= maxResults)
        {
            return;
        }

        if (node.IsEndOfId)
        {
            results.Add(node.Id);
        }

        foreach (var childNode in node.Children.Values)
        {
            DFS(childNode, results, maxResults);
        }
    }
}
