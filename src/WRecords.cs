/*
 * Holds the row container and the number, date and time, mode, amount and status text fields for
 * one game-history entry; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class WRecords:MonoBehaviour
{
    public GameObject Parent;
    public Text txtno;
    public Text txtdatetime;
    public Text txtmode;
    public Text txtamount;
    public Text txtstatus;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
