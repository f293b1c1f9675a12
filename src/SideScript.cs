/*
 * Maps each position of one side to its nine place components, found by child names of the form
 * PositionXY.
 */
using Assets;
using System.Collections.Generic;
using UnityEngine;

public class SideScript : MonoBehaviour
{
    public Dictionary<Position, PlaceScript> Places;

    [SerializeField]
    public Side.Sides Side;

    void Awake()
    {
        Places = new Dictionary<Position, PlaceScript>();

        for (byte i = 0; i < 9; i++)
        {
            // The position index is side number times 9 plus i. For example, side 1 with i 4 gives
            // index 13.
            Position position = new Position((byte)((int)Side * 9 + i));

            var obj = transform.Find($"Position{position.X}{position.Y}").GetComponent<PlaceScript>();
            obj.SetPosition(position);

            Places.Add(position, obj);
        }
    }

}
