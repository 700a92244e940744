/*
 * Parses piece shapes from an XML asset into 4×5 matrices and spawns pieces from them. Build must
 * run after Awake has created the list; it parses every node, keeps each shape, and instantiates
 * only the one at position type. CreateBlockRandom then spawns a piece from a randomly chosen
 * stored shape and attaches a listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml;

public class BlockBlastCreater : MonoBehaviour
{
    /// <summary>
    /// XML text whose root element holds one child node per shape, each carrying a Value attribute.
    /// </summary>
    public TextAsset blockBlast;
    public GameObject blockPrefab;

    private List<BMatrix> bMatrixs;

    public Sprite[] blockSprites;
    /// <summary>
    /// Position among the XML nodes of the single shape that Build instantiates.
    /// </summary>
    public int type = 1;

    void Awake()
    {
        bMatrixs = new List<BMatrix>();
    }
    public void Build()
    {        
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(blockBlast.text);
        // The document's first child node is taken as the root, and its children as the shapes.
        XmlNodeList nodes = xmlDoc.ChildNodes.Item(0).ChildNodes;
        int c = nodes.Count;
        for (int i = 0; i < c; i++)
        {
            // Every node is parsed into bMatrixs; only the node at position type is built.
            XmlNode node = nodes[i];
            String value = node.Attributes["Value"].Value;
            // Value lists rows separated by commas, each row at least five digits long;
            // "11100,10000" fills two rows, the rest stay 0, and more than four rows throws.
            String[] values = value.Split(',');
            int[,] matrix = new int[Block.rows, Block.cols];
            for (int j = 0; j < values.Length; j++)
            {
                String v = values[j];
                for (int y = 0; y < Block.cols; y++)
                {
                    // Appending string.Empty turns the digit character into a string for
                    // int.Parse; a non-digit throws FormatException.
                    matrix[j, y] = int.Parse(v[y]+string.Empty);
                }
            }
            // Calling Build again appends the same shapes a second time.
            bMatrixs.Add(new BMatrix(matrix));
            if (i == type)
            {
                CreateBlock(matrix);
            }
        }
    }

    public void CreateBlockRandom(Block.IBlockListener blockListener)
    {
        // bMatrixs is filled by Build, so this throws until Build has run.
        Block block = CreateBlock(bMatrixs[UnityEngine.Random.Range(0, bMatrixs.Count)].getMatrix());
        block.setBlockListener(blockListener);
    }

    private Block CreateBlock(int[,] matrix)
    {
        // Instantiates the prefab, shows the cells from the matrix and gives every cell one random
        // sprite; no listener is attached here.
        GameObject block = (GameObject)GameObject.Instantiate(blockPrefab);
        Block bs = block.GetComponent<Block>();
        bs.Init(matrix);
        bs.setDrawable(blockSprites[UnityEngine.Random.Range(0, blockSprites.Length)]);
        return bs;
    }
}
