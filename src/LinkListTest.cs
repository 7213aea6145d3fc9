using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class LinkListTest : MonoBehaviour
{
    LinkedList<int> test = new LinkedList<int>();
    // Start is called before the first frame update
    void Start()
    {
        test.AddLast(2);
        test.AddLast(3);
        test.AddLast(4);
        // AddFirst after the three AddLast calls puts 1 at the head, so the log prints 1, 2, 3, 4.
        test.AddFirst(1);
        foreach (var item in test)
        {
            Debug.Log(item);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
