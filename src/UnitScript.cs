/*
 * Shows one battle Unit on screen: its sprite, health and stamina text, buff and debuff icons, a
 * selection border and floating popups. SetUnit wires the Unit's callbacks to private methods
 * here, so later changes in the model push straight into the view. Damage, restore, text and death
 * events go through one queue that a single coroutine drains, spacing the popups half a second
 * apart. Death also schedules this object's destruction once the queue is empty. Each time the
 * model reports a buff change, the buff icons are reconciled against it by buff type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using static Area;
using Image = UnityEngine.UI.Image;


    public partial class UnitScript: MonoBehaviour
    {
        private SpriteRenderer Sprite;
        private Unit Unit;
        private GameObject SelectBorder;
        private TextMeshProUGUI HealthText;
        private TextMeshProUGUI StaminaText;
        private Transform BuffPlace;
        private Transform DebuffPlace;
        private int LastHealth;
        /// <summary>
        /// Raised by BeginAnimating and lowered by EndAnimating.
        /// </summary>
        public int Animated;
        private List<BuffScript> BuffList = new List<BuffScript>();
        private List<BuffScript> DebuffList = new List<BuffScript>();
        private bool isPlayingDamageAnimation = false;
        /// <summary>
        /// Shared by all four animation kinds; isPlayingDamageAnimation marks whether
        /// ProcessDamageQueue is draining it.
        /// </summary>
        private Queue<IDamageAnimation> damageQueue = new Queue<IDamageAnimation>();
        private bool isDead = false;



    private void Awake()
        {
            Sprite = GetComponent<SpriteRenderer>();

            // Children are looked up by name paths such as Canvas/Health/Text, so the prefab
            // hierarchy must use these names.
            var canvas = transform.Find("Canvas").transform;
            HealthText = canvas.Find("Health").transform.Find("Text").GetComponent<TextMeshProUGUI>();
            StaminaText = canvas.Find("Stamina").transform.Find("Text").GetComponent<TextMeshProUGUI>();
            BuffPlace = canvas.Find("BuffList").transform;
            DebuffPlace = canvas.Find("DebuffList").transform;
        }

        public void SetUnit(Unit unit)
        {
            this.Unit = unit;

            Sprite.sprite = Images.GetSprite(unit.Image);

            // Units on the right side are mirrored.
            if (unit.Position.Side == Side.Sides.Right)
            {
                Sprite.flipX = true;
            }

            // Each callback is assigned, not added, so it replaces whatever the Unit held before.
            // The current value is pushed right after, so the text is correct before any change
            // arrives.
            this.Unit.HealthChange = ChangeCurHealth;
            ChangeCurHealth(this.Unit.GetHp());

            this.Unit.StaminaChange = ChangeStamina;
            ChangeStamina(this.Unit.GetStamina());

            this.Unit.TakeDamageAction = TakeDamage;
            this.Unit.TakeRestoreAction = TakeRestore;
            this.Unit.DeadAction = AnimateDead;

            this.Unit.BuffChangedAction = BuffAction;

            this.Unit.TextAnimation = AnimateText;
    }

        private void BuffAction()
        {
            // The model keeps one list, which is split by IsBuff into the two panels.
            ProcessBuffList(Unit.BuffList.Where(b => b.IsBuff).ToList(), BuffList, BuffPlace, true);
            ProcessBuffList(Unit.BuffList.Where(b => !b.IsBuff).ToList(), DebuffList, DebuffPlace, false);
        }

    //отображение списков бафов и дебафов в UI
    private void CreateBuffScript(IBuff unitBuff, List<BuffScript> targetList, Transform parent, bool isBuff)
        {
            GameObject buffObject = Instantiate(Prefabs.Buff, parent);
            BuffScript buffScript = buffObject.GetComponent<BuffScript>();
            targetList.Add(buffScript);

            buffScript.Set(unitBuff);

            buffScript.Show();
        }
    
    //создаем и добавляем/удаляем бафы и дебафы на юните

    private void ProcessBuffList(List<IBuff> unitBuffs, List<BuffScript> localBuffList, Transform parent, bool isBuff)
    {
        var buffsToRemove = new List<BuffScript>();

        foreach (var localBuff in localBuffList)
        {
            // Views are matched to model buffs by runtime type alone, so there is one view per
            // buff type, and a second buff of the same type gets no view of its own.
            var unitBuff = unitBuffs.FirstOrDefault(b => b.GetType() == localBuff.Buff.GetType());
            if (unitBuff == null)
            {
                buffsToRemove.Add(localBuff);
            }
            else if (localBuff.HasValueChanged(unitBuff))
            {
                localBuff.Set(unitBuff);
                localBuff.Show();
            }
        }

        // Removals are collected first because removing from localBuffList inside its own foreach
        // would throw.
        foreach (var buff in buffsToRemove)
        {
            localBuffList.Remove(buff);
            Destroy(buff.gameObject);
        }
        
            foreach (var unitBuff in unitBuffs)
            {
                if (localBuffList.FirstOrDefault(b => b.Buff.GetType() == unitBuff.GetType()) == null)
                {
                    CreateBuffScript(unitBuff, localBuffList, parent, isBuff);
                }
            }
        

        UpdateBuffsLayout(localBuffList, parent, isBuff);
    }

private void UpdateBuffsLayout(List<BuffScript> buffList, Transform parent, bool isBuff)
    {
        for (int i = 0; i < buffList.Count; i++)
        {
            var buffScript = buffList[i];
            // At most 8 icons show, in two columns of four; any beyond that are hidden.
            if (i >= 8)
            {
                buffScript.gameObject.SetActive(false);
                continue;
            }

            // For example, i = 5 gives col 1, row 1: a buff sits at (-1, -1), growing left, while
            // a debuff sits at (1, -1), growing right.
            int col = i / 4;
            int row = i % 4;
            
            Vector3 position;
            if (isBuff)
            {
                position = new Vector3(-col, -row, 0);
            }
            else
            {
                position = new Vector3(col, -row, 0);
            }

            buffScript.transform.localPosition = position;
            buffScript.gameObject.SetActive(true);
        }
    }



    //текст анимаций
    private void AnimateText(string text)
    {
        damageQueue.Enqueue(new TextDamageAnimation { Text = text });

        // The drain starts only if none is running; a drain already running picks up the new entry
        // because it rechecks Count on each pass.
        if (!isPlayingDamageAnimation)
        {
            StartCoroutine(ProcessDamageQueue());
        }
    }

    //анимация смерти
    private void AnimateDead()
    {
        // This guard makes death play only once, even if DeadAction fires again.
        if (isDead) return;
        isDead = true;

        damageQueue.Enqueue(new SpriteDamageAnimation { Sprite = Sprite.sprite });

        if (!isPlayingDamageAnimation)
        {
            StartCoroutine(ProcessDamageQueue());
        }

        // Runs alongside the drain and destroys this object once the queue has emptied.
        StartCoroutine(DestroyAfterAnimations());
    }


    //анимация урона в очередь
    private void TakeDamage(OneDamage damage)
    {
        damageQueue.Enqueue(new OneDamageAnimation { OneDamage = damage });

        if (!isPlayingDamageAnimation)
        {
            StartCoroutine(ProcessDamageQueue());
        }
    }

    //анимация восполнения в очередь
    private void TakeRestore(OneRestore oneRestore)
    {
        damageQueue.Enqueue(new OneRestoreAnimation { OneRestore = oneRestore });

        if (!isPlayingDamageAnimation)
        {
            StartCoroutine(ProcessDamageQueue());
        }
    }

    //обработать очередь
    private IEnumerator ProcessDamageQueue()
    {
        isPlayingDamageAnimation = true;

        while (damageQueue.Count > 0)
        {
            var damage = damageQueue.Dequeue();

            // Each popup runs in its own coroutine, so popups overlap: three hits queued together
            // start at 0, 0.5 and 1.0 seconds, and the flag clears at 1.5 seconds.
            StartCoroutine(PlayDamageAnimation(damage));
            yield return new WaitForSeconds(0.5f);
        }

        isPlayingDamageAnimation = false;
    }

        /// <summary>
        /// These queue entries carry only the data PlayDamageAnimation needs for each kind of
        /// popup.
        /// </summary>
        public class OneDamageAnimation : IDamageAnimation
        {
            public OneDamage OneDamage;
            public bool IsCrit;
        }

        public class OneRestoreAnimation : IDamageAnimation
        {
            public OneRestore OneRestore;
        }

    public class SpriteDamageAnimation : IDamageAnimation
    {
        public Sprite Sprite;
    }

    public class TextDamageAnimation : IDamageAnimation
    {
        public string Text;
    }

    //сама анимация
    private IEnumerator PlayDamageAnimation(IDamageAnimation damage)
        {

        // Popups are parented under the DamageTexts child of the battle UI canvas and are given
        // this unit's transform through Set.
        var damageObject = Instantiate(Prefabs.DamageText, BattleController.Instance.UICanvas.transform.Find("DamageTexts"));
        var damageText = damageObject.GetComponent<DamageTextScript>();

        // The checks compare exact runtime types, so a subclass of one of these entry classes
        // would match no branch.
        if(damage.GetType() == typeof(OneDamageAnimation))
        {
            var damageEntity = (OneDamageAnimation)damage;
            damageText.Set(damageEntity.OneDamage, damageEntity.IsCrit, transform);
        }
        else if(damage.GetType() == typeof(SpriteDamageAnimation))
        {
            var damageEntity = ((SpriteDamageAnimation)damage).Sprite;
            damageText.Set(damageEntity, "", transform);
            
        }
        else if (damage.GetType() == typeof(OneRestoreAnimation))
        {
            var damageEntity = (OneRestoreAnimation)damage;
            damageText.Set(damageEntity.OneRestore, transform);
        }
        else if (damage.GetType() == typeof(TextDamageAnimation))
        {
            var damageEntity = (TextDamageAnimation)damage;
            damageText.Set(damageEntity.Text, transform);
        }

        // Each popup lives for 2.5 seconds and is then destroyed.
        yield return new WaitForSeconds(2.5f);

        Destroy(damageObject);
    }

    //уничтожение после анимации
    private IEnumerator DestroyAfterAnimations()
    {
        // The queue empties when its last entry is dequeued, which is when that popup starts, not
        // when it ends; the wait then adds 0.1 seconds.
        yield return new WaitWhile(() => damageQueue.Count > 0);
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }

    private void ChangeCurHealth(int value)
        {
            LastHealth = value;
            HealthText.text = value.ToString();
        }

        private void ChangeStamina(int value)
        {
            StaminaText.text = value.ToString();
        }

        //обрисовка поля при нажатии на юнит
        public void Select(bool value)
        {
            if (value)
            {
                // Selecting or deselecting twice in a row does nothing the second time.
                if (SelectBorder != null) return;

                SelectBorder = Instantiate(Prefabs.SelectBorder, transform);
            }
            else
            {
                if (SelectBorder == null) return;

                Destroy(SelectBorder.gameObject);
                SelectBorder = null;
            }
        }

        //временная заглушка на лагающие анимации
        public void BeginAnimating()
        {
            // Every BeginAnimating must be paired with an EndAnimating, since each one changes
            // both this counter and BattleController's total.
            Animated++;
            BattleController.Instance.Animated++;
        }

        public void EndAnimating()
        {
            Animated--;
            BattleController.Instance.Animated--;
        }
}
