/*
 * Represents one board cell: it tints its sprite by selection and by side, and holds at most one
 * unit view as a child. SetPosition must run before Select(false), because that call reads
 * Position.Side. CreateAndPlace spawns a new unit view from Prefabs.Unit. RemoveUnit and PlaceUnit
 * move an existing view between places by reparenting it.
 */
using Assets;
using UnityEngine;

namespace Assets
{
    public class PlaceScript : MonoBehaviour
    {
        public Position Position { get; private set; }

        public UnitScript UnitScript { get; private set; }

        private SpriteRenderer Sprite;

        /// <summary>
        /// Red and green mark the right and left sides. UnitMoveScript2 reuses these colors for
        /// queue borders. Blue has alpha 200/255 instead of 100/255, so a selected cell stands out
        /// more.
        /// </summary>
        public static Color RedColor = new Color(220 / 255f, 20 / 255f, 0 / 255f, 100 / 255f);
        public static Color GreenColor = new Color(20 / 255f, 220 / 255f, 0 / 255f, 100 / 255f);
        public static Color BlueColor = new Color(20 / 255f, 20 / 255f, 220 / 255f, 200 / 255f);

        void Awake()
        {
            Sprite = GetComponent<SpriteRenderer>();
        }

        private void Start()
        {
            CanvasClickScript.Instance.AddPlace(this);
        }

        public void SetPosition(Position position)
        {
            Position = position;
        }

        /// <summary>
        /// Deselecting falls back to the side color, so a place cannot be unselected until
        /// SetPosition has run.
        /// </summary>
        public void Select(bool value)
        {
            if (value)
            {
                Sprite.color = BlueColor;
            }
            else
            {
                if (Position.Side == Side.Sides.Left)
                    Sprite.color = GreenColor;
                else
                    Sprite.color = RedColor;
            }

        }

        public void CreateAndPlace(Unit unit)
        {
            var unitObj = Instantiate(Prefabs.Unit, transform);
            var unitScript = unitObj.GetComponent<UnitScript>();

            UnitScript = unitScript;

            UnitScript.SetUnit(unit);
        }

        /// <summary>
        /// Requires a unit to be present. The detached view keeps existing at the scene root until
        /// another place adopts it.
        /// </summary>
        public void RemoveUnit()
        {
            UnitScript.transform.parent = null;
            UnitScript = null;
        }

        /// <summary>
        /// Does not clear the reference on the unit's previous place, so the caller pairs this with
        /// RemoveUnit on the source place.
        /// </summary>
        public void PlaceUnit(UnitScript unitScript)
        {
            unitScript.transform.parent = this.transform;
            UnitScript = unitScript;
        }

        public override string ToString()
        {
            return $"Place {Position}";
        }
    }
}
