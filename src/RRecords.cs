/*
 * Holds Inspector references to one record row's parent object and its four text fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RRecords : MonoBehaviour
{
    public GameObject Parent;
    public Text txtno;
    public Text txtplayernameid;
    public Text txtmatches;
    public Text txtamount;

    void Start()
    {
    }

    private void Update()
    {
    }
}
