using Assets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows the next ten queue entries (unit turns and round starts) as stacked UI items and animates
/// the difference between two simulations of the order.
/// </summary>
public class MoveQueueScript : MonoBehaviour
{
    private Battle Battle;
    private RectTransform rectTransform;
    private List<GameObject> Moves = new List<GameObject>();

    /// <summary>
    /// Keyed by QueueId, so an item that keeps its id between refreshes keeps its GameObject and
    /// only slides to its new slot.
    /// </summary>
    private Dictionary<string, GameObject> activeMoves = new Dictionary<string, GameObject>();
    private List<UnitMove> previousMoves = new List<UnitMove>();

    // Константы расположения
    private const float StartY = 450f;
    private const float Spacing = 110f;

    [SerializeField] private float animationDuration = 0.3f;
    [SerializeField] private float removalOffsetX = 200f;
    [SerializeField] private float newElementOffsetY = -150f;

    /// <summary>
    /// One entry of the simulated queue: either a unit turn or the start of a round.
    /// </summary>
    public class UnitMove
    {
        public enum UnitMoveType
        {
            Unit,
            StartRound,
        }

        public enum RemovalType
        {
            Completed,
            Cancelled
        }

        public UnitMoveType MoveType;

        public Unit Unit;
        public int Move;

        public int SpeedStart;
        public int SpeedLeft;
        public float Initiative;

        public string CommonInfo;

        /// <summary>
        /// Must be unique within one simulation, because the refresh builds dictionaries keyed by
        /// it and ToDictionary throws on a duplicate.
        /// </summary>
        public string QueueId; // Уникальный ID для каждого элемента очереди

        public override string ToString()
        {
            switch (MoveType)
            {
                case UnitMoveType.Unit:
                    return $"Unit {Unit.Position} {Unit.Name} {Move} {SpeedLeft}";
                case UnitMoveType.StartRound:
                    return $"Start round {CommonInfo}";
                default: throw new Exception();
            }
        }
    }

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Must run after Awake, since placing items relies on rectTransform.
    /// </summary>
    public void Create(Battle battle)
    {
        Battle = battle;
        FillInitial();
    }

    /// <summary>
    /// Working copy of a unit's speed, move number and initiative, so the simulation never changes
    /// the real Unit.
    /// </summary>
    class UnitTemp
    {
        public Unit Unit;
        public int Speed = 0; // Текущая скорость
        public int Move = 0; // Номер хода

        public int NextMoveCost => Formula.MoveSpeedCost(Move);

        public float Initiative;
    }

    /// <summary>
    /// Simulates exactly ten entries from the battle's current state; each round start counts as
    /// one of the ten.
    /// </summary>
    private List<UnitMove> CreateMoves(Battle battle)
    {
        List<UnitMove> moves = new List<UnitMove>();
        byte round = battle.Round;

        List<UnitTemp> units = new List<UnitTemp>();
        //add units
        foreach (Side side in battle.Sides.Values)
        {
            foreach (var pair in side.Units)
            {
                units.Add(new UnitTemp()
                {
                    Unit = pair.Value,
                    Speed = pair.Value.CurrentSpeed,
                    Move = pair.Value.MovesInRound,
                    Initiative = Formula.CalcInitiative(pair.Value.MovesInRound, pair.Value.CurrentSpeed)
                });
            }
        }

        //создать первые 10 записей в порядке хода конкретных юнитов
        for (int i = 0; i < 10; i++)
        {
            //калькуляция для следующего варианта
            var unit = units.OrderByDescending(t => t.Initiative).ThenBy(t => t.Unit.Position.X).ThenBy(t => t.Unit.Position.Y).ThenBy(t => t.Unit.Position.Side).First();

            // A unit with no speed left means the best candidate is exhausted, so a new round is
            // inserted instead of a turn.
            if (unit.Speed > 0)
            {
                int cost = unit.NextMoveCost;
                int startSpeed = unit.Speed;
                // Speed never goes below zero; with speed 5 and cost 8 the unit ends at 0, not -3.
                int newSpeed = Math.Clamp(unit.Speed - cost, 0, int.MaxValue);

                int oldMove = unit.Move;
                float oldInitiative = unit.Initiative;

                unit.Speed = newSpeed;
                unit.Move++;
                unit.Initiative = Formula.CalcInitiative(unit.Move, unit.Speed);

                // Move and Initiative record the values before this turn; the working copy already
                // holds the next ones.
                var moveInfo = new UnitMove()
                {
                    Unit = unit.Unit,
                    MoveType = UnitMove.UnitMoveType.Unit,

                    Move = oldMove,
                    SpeedStart = startSpeed,
                    SpeedLeft = newSpeed,
                    Initiative = oldInitiative,

                    QueueId = $"Unit_{unit.Unit.Id}_R{round}_{oldMove}", // Уникальный ID
                };

                moves.Add(moveInfo);
                continue;
            }
            else
            {
                // round is a byte and wraps past 255, which would repeat "Round_" ids.
                round++;

                var moveInfo = new UnitMove()
                {
                    MoveType = UnitMove.UnitMoveType.StartRound,
                    CommonInfo = round.ToString(),
                    QueueId = $"Round_{round}", // Уникальный ID
                };
                moves.Add(moveInfo);

                // Every unit restarts a new round at move 0 with its basic speed, not with what it
                // had left.
                foreach (var t in units)
                {
                    t.Move = 0;
                    t.Speed = t.Unit.BasicSpeed;
                    t.Initiative = Formula.CalcInitiative(t.Move, t.Speed);
                }
                continue;
            }
        }

        return moves;
    }

    void FillInitial()
    {
        var moves = CreateMoves(Battle);
        // Copied so later refreshes compare against this snapshot.
        previousMoves = new List<UnitMove>(moves);

        // Создаем все элементы сразу на своих позициях
        for (int i = 0; i < moves.Count; i++)
        {
            GameObject moveObj = CreateMoveObject(moves[i]);
            SetPositionInstant(moveObj, i);
            activeMoves[moves[i].QueueId] = moveObj;
        }
    }

    /// <summary>
    /// Обновляет очередь с анимацией удаления и перемещения
    /// </summary>
    public void Refresh()
    {
        // Stopping earlier coroutines keeps two refreshes from moving the same items; a stopped
        // refresh leaves its removed objects to the next one, and previousMoves already holds the
        // items it added.
        StopAllCoroutines();
        StartCoroutine(RefreshCoroutine());
    }

    /// <summary>
    /// Order: fade out removed items, slide the remaining ones, then bring in new ones, and only
    /// then destroy removed objects and store the new snapshot.
    /// </summary>
    private IEnumerator RefreshCoroutine()
    {
        // Получаем новые данные
        var newMoves = CreateMoves(Battle);
        var newMovesDict = newMoves.ToDictionary(m => m.QueueId);

        // Находим различия
        var previousMovesDict = previousMoves.ToDictionary(m => m.QueueId);

        // Находим элементы для удаления (которые были в предыдущей версии, но нет в новой)
        var removedIds = previousMovesDict.Keys.Except(newMovesDict.Keys).ToList();

        // Определяем тип удаления для каждого элемента
        var removalTypes = new Dictionary<string, UnitMove.RemovalType>();
        foreach (var removedId in removedIds)
        {
            // Если элемент был первым в списке (индекс 0) - он выполнился, иначе - отменен
            if (previousMoves.Count > 0 && previousMoves[0].QueueId == removedId)
            {
                removalTypes[removedId] = UnitMove.RemovalType.Completed;
            }
            else
            {
                removalTypes[removedId] = UnitMove.RemovalType.Cancelled;
            }
        }

        // Находим элементы для добавления (которые есть в новой версии, но не было в предыдущей)
        var addedMoves = newMoves.Where(m => !previousMovesDict.ContainsKey(m.QueueId)).ToList();

        // Сначала анимируем удаление элементов
        List<Coroutine> removalCoroutines = new List<Coroutine>();

        foreach (var removedId in removedIds)
        {
            if (activeMoves.TryGetValue(removedId, out var obj))
            {
                var removalType = removalTypes[removedId];
                var removalCoroutine = StartCoroutine(AnimateRemoval(obj, removedId, removalType));
                removalCoroutines.Add(removalCoroutine);
            }
        }

        // Ждем пока первые анимации удаления начнутся
        yield return new WaitForSeconds(animationDuration * 0.4f);

        // ВАЖНО: Сначала анимируем перемещение СУЩЕСТВУЮЩИХ элементов к их новым позициям
        // Это нужно сделать ДО добавления новых элементов, чтобы позиции считались корректно
        var existingMovingItems = new List<(string itemId, GameObject obj, int newIndex)>();

        for (int i = 0; i < newMoves.Count; i++)
        {
            string itemId = newMoves[i].QueueId;

            // Пропускаем только те элементы, которые будут удалены
            if (!removedIds.Contains(itemId) && activeMoves.TryGetValue(itemId, out var obj))
            {
                existingMovingItems.Add((itemId, obj, i));
            }
        }

        // Анимируем перемещение существующих элементов
        var moveCoroutines = new List<Coroutine>();

        foreach (var (itemId, obj, newIndex) in existingMovingItems)
        {
            float targetY = GetYForIndex(newIndex);
            var rect = obj.GetComponent<RectTransform>();
            var moveCoroutine = StartCoroutine(AnimateMove(rect, targetY, animationDuration));
            moveCoroutines.Add(moveCoroutine);

            // Обновляем данные элемента
            var activeMove = obj.GetComponent<UnitMoveScript2>();
            var newMove = newMovesDict[itemId];
            activeMove.UpdateData(newMove);
        }

        // Ждем завершения перемещений
        foreach (var coroutine in moveCoroutines)
        {
            yield return coroutine;
        }

        // Ждем завершения удаления
        foreach (var coroutine in removalCoroutines)
        {
            yield return coroutine;
        }

        // Теперь анимируем появление новых элементов В ИХ ЦЕЛЕВЫЕ ПОЗИЦИИ
        foreach (var addedMove in addedMoves)
        {
            // Reference lookup works because addedMoves holds the same instances as newMoves.
            int newIndex = newMoves.IndexOf(addedMove);
            GameObject newObj = CreateMoveObject(addedMove);

            // Сразу позиционируем в целевой позиции, но со смещением
            var newRect = newObj.GetComponent<RectTransform>();
            // Starts below its slot by newElementOffsetY (-150) and rises into place.
            newRect.anchoredPosition = new Vector2(0, GetYForIndex(newIndex) + newElementOffsetY); // Смещение от целевой позиции

            // Сохраняем в словарь
            activeMoves[addedMove.QueueId] = newObj;
            previousMoves.Add(addedMove);

            // Анимируем появление к целевой позиции
            StartCoroutine(AnimateMove(newRect, GetYForIndex(newIndex), animationDuration * 0.8f));

            // Staggers new items by 0.05 s each.
            yield return new WaitForSeconds(0.05f);
        }

        // Удаляем завершенные объекты
        foreach (var removedId in removedIds)
        {
            if (activeMoves.TryGetValue(removedId, out var obj))
            {
                Destroy(obj);
                activeMoves.Remove(removedId);
            }
        }

        // Сохраняем текущую версию
        previousMoves = new List<UnitMove>(newMoves);
    }

    /// <summary>
    /// Анимация удаления: движение вверх/вправо + затухание
    /// </summary>
    private IEnumerator AnimateRemoval(GameObject obj, string queueId, UnitMove.RemovalType removalType)
    {
        var rect = obj.GetComponent<RectTransform>();
        var canvasGroup = obj.GetComponent<CanvasGroup>();

        // Если нет CanvasGroup, добавляем
        if (canvasGroup == null)
        {
            canvasGroup = obj.AddComponent<CanvasGroup>();
        }

        Vector2 startPos = rect.anchoredPosition;
        Vector2 targetPos;

        // Определяем направление анимации в зависимости от типа удаления
        if (removalType == UnitMove.RemovalType.Completed)
        {
            // Выполненный элемент - движется вверх
            targetPos = startPos + new Vector2(0, 150f);
        }
        else
        {
            // Отмененный элемент - движется вправо
            targetPos = startPos + new Vector2(removalOffsetX, 0f);
        }

        float startAlpha = 1f;

        float elapsed = 0f;
        while (elapsed < animationDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / animationDuration;

            // Плавное движение (SmoothStep)
            t = Mathf.SmoothStep(0f, 1f, t);

            // Двигаем объект
            rect.anchoredPosition = Vector2.Lerp(startPos, targetPos, t);

            // Затухание
            canvasGroup.alpha = Mathf.Lerp(startAlpha, 0f, t);

            yield return null;
        }

        // Гарантируем финальные значения
        canvasGroup.alpha = 0f;
    }

    private GameObject CreateMoveObject(UnitMove move)
    {
        GameObject prefab;

        switch (move.MoveType)
        {
            case UnitMove.UnitMoveType.Unit:
                prefab = Prefabs.MoveQueueUnit;
                break;
            case UnitMove.UnitMoveType.StartRound:
                prefab = Prefabs.MoveQueueRound;
                break;
            default:
                throw new Exception();
        }

        // worldPositionStays is false so the item takes its anchored layout relative to the queue.
        GameObject moveObj = Instantiate(prefab, rectTransform, false);

        // Инициализируем данные
        var moveScript = moveObj.GetComponent<UnitMoveScript2>();
        moveScript.SetUnitMove(move);

        return moveObj;
    }

    /// <summary>
    /// Moves only along Y and keeps the current X.
    /// </summary>
    private IEnumerator AnimateMove(RectTransform rect, float targetY, float duration)
    {
        Vector2 startPos = rect.anchoredPosition;
        Vector2 targetPos = new Vector2(startPos.x, targetY);

        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            // Плавное движение (SmoothStep)
            t = Mathf.SmoothStep(0f, 1f, t);

            rect.anchoredPosition = Vector2.Lerp(startPos, targetPos, t);
            yield return null;
        }

        // Гарантируем точное попадание
        rect.anchoredPosition = targetPos;
    }

    private void SetPositionInstant(GameObject obj, int index)
    {
        var rect = obj.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0, GetYForIndex(index));
    }

    /// <summary>
    /// Index 0 sits at 450 and each next index is 110 lower; index 9 lands at -540.
    /// </summary>
    private float GetYForIndex(int index)
    {
        return StartY - (index * Spacing);
    }
}
