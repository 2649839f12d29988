/*
 * Builders here return lists of BattleAction, and most of their effects sit in CallFuncAction
 * lambdas that run only when the list is played, with pauses as DelayTimeAction lengths taken from
 * animations, model timings or the tuning fields. RunAction plays a list on a coroutine of this
 * component, one action after another, and SpawnAction wraps several lists at once, as in the
 * team's entrance. A skill's targets come from FindActionTarget, its base damage from
 * GetSkillDamage and FixDamageWithAtker, and each target's share is worked out at play time by
 * GetTargetDamage inside DamageSkillAction. Every method reads the battle through m_Main, so Init
 * has to run before any of them.
 */
namespace Garvibex.Battle
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// Turns the battle's decisions into timed action sequences: it brings the characters onto
    /// the field with their HUDs, picks the targets of a skill, works out its damage, builds the
    /// actions that play it (approach, attack, hit, heal, buff, board skill, shield) and runs
    /// them, in order or side by side.
    /// </summary>
    public class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// The camera the HUDs are drawn with.
        /// </summary>
        public Camera m_UICamera;
        /// <summary>
        /// Where the HUDs live (a canvas); this object without one.
        /// </summary>
        public Transform m_HpUIRoot;
        /// <summary>
        /// The asset name loaded once for each character's HUD in InstantiateCharacter; if it fails
        /// to load, the character simply has no HUD.
        /// </summary>
        public const string HpUIName = "Battle_CharHpUI";
        /// <summary>
        /// How far behind its slot a mate starts when the team walks in.
        /// </summary>
        public float m_ComeDistance = 3.0f;
        /// <summary>
        /// How far along the way to its target a melee attacker stops.
        /// </summary>
        public float m_MeleeStop = 0.7f;
        /// <summary>
        /// Used three ways: the attacker's wait after firing a bullet, the delay in FlyBullet
        /// before the bullet jumps to its target, and the pause after a shield is hit.
        /// </summary>
        public float m_BulletTime = 0.3f;
        /// <summary>
        /// Seconds the enemy's turn waits for the board to play a block skill.
        /// </summary>
        public float m_BlockSkillTime = 1.0f;

        /// <summary>
        /// Set only by Init and read by nearly every other method.
        /// </summary>
        private BattleMain m_Main;
        /// <summary>
        /// Only HUDs that loaded are added; destroyed ones are purged by Init and RemoveHpUIInList.
        /// </summary>
        private List<UICharHpController> m_HpUIList = new List<UICharHpController>();

        public BattleMain Main { get { return m_Main; } }

        public void Init(BattleMain main)
        {
            m_Main = main;
            // Unity's overloaded equality makes a destroyed component equal null, so this drops
            // HUDs destroyed since the last battle.
            m_HpUIList.RemoveAll(s => s == null);
        }

        #region Characters
        /// <summary>
        /// Loads the character's model, puts it in its slot with its controller and HUD, and
        /// registers it with the battle (MatesMap for a mate, Enemy for the enemy).
        /// </summary>
        public void InstantiateCharacter(Coordinate pos, CharacterInfo info, CharacterGroup group)
        {
            // The slot gives both the start position and rotation; with no slot nothing is loaded
            // and the character is not registered.
            Transform slot = m_Main.CenterManager.GetCharacterWorldPosByCoordinate(pos, group);
            if (slot == null)
            {
                GameDebug.LogError("No battle slot for " + group + " at " + pos);
                return;
            }
            // A failed load still yields an empty object named after the model, so the controller
            // and HUD below always have a host.
            GameObject obj = AssetManager.Instance.LoadInstance(info.ModelName);
            if (obj == null)
            {
                obj = new GameObject(info.ModelName);
            }
            // The search includes inactive children, so an Animator on a hidden child is enough
            // and none is added.
            if (obj.GetComponentInChildren<Animator>(true) == null)
            {
                obj.AddComponent<Animator>();
            }
            obj.tag = "BattleCharacter";
            // Parenting under the battle object comes before the pose is copied from the slot, in
            // world space.
            obj.transform.SetParent(m_Main.transform);
            obj.transform.position = slot.position;
            obj.transform.rotation = slot.rotation;

            UICharHpController ui = null;
            GameObject uiobj = AssetManager.Instance.LoadInstance(HpUIName);
            if (uiobj != null)
            {
                // The HUD goes under m_HpUIRoot when set, otherwise under this object; localScale
                // is reset after reparenting.
                uiobj.transform.SetParent(m_HpUIRoot != null ? m_HpUIRoot : transform);
                uiobj.transform.localScale = Vector3.one;
                ui = uiobj.GetComponent<UICharHpController>();
            }

            BattleCharController controller = null;
            // For a mate the info has to be a MateInfo and for anything else an EnemyInfo, or the
            // cast throws.
            if (group == CharacterGroup.Mate)
            {
                MateController mate = obj.GetComponent<MateController>();
                if (mate == null)
                {
                    mate = obj.AddComponent<MateController>();
                }
                mate.InitContoller((MateInfo)info, pos);
                // Assigning by key replaces any mate already registered at this coordinate.
                m_Main.MatesMap[pos] = mate;
                controller = mate;
            }
            else
            {
                EnemyController enemy = obj.GetComponent<EnemyController>();
                if (enemy == null)
                {
                    enemy = obj.AddComponent<EnemyController>();
                }
                enemy.InitContoller((EnemyInfo)info);
                // The battle holds a single enemy, so a second call for the enemy side replaces
                // the first.
                m_Main.Enemy = enemy;
                controller = enemy;
            }
            // Both controller types get the 3D camera; the HUD is then tied to the character's
            // transform with the 3D camera and the UI camera.
            controller.SetUIBattleCamera(m_Main.m_3DCamera);
            if (ui != null)
            {
                ui.SetTarget(controller.transform, m_Main.m_3DCamera, m_UICamera);
                controller.SetUI(ui);
                m_HpUIList.Add(ui);
            }
        }

        /// <summary>
        /// The team walks from behind into its slots; the battle hears when all have arrived.
        /// </summary>
        public void BattlePlayerComeBattle(float seconds)
        {
            // Each mate gets its own list (run, then idle), and all lists go into one SpawnAction;
            // GroupMoveEnd runs after it. Mates with a null entry or no slot are skipped, and the
            // flag is still set even when the map is empty.
            List<List<BattleAction>> moves = new List<List<BattleAction>>();
            foreach (KeyValuePair<Coordinate, MateController> pair in m_Main.MatesMap)
            {
                MateController mate = pair.Value;
                Transform slot = m_Main.CenterManager.GetCharacterWorldPosByCoordinate(pair.Key, CharacterGroup.Mate);
                if (mate == null || slot == null)
                {
                    continue;
                }
                // The mate is moved at once, m_ComeDistance back along world z: a slot at z = 5
                // with the default 3 starts it at z = 2, and it runs forward to z = 5.
                mate.transform.position = slot.position - new Vector3(0, 0, m_ComeDistance);
                List<BattleAction> move = new List<BattleAction>();
                move.Add(new CharMoveAction(this, mate, slot.position, seconds, 0, CharActionType.Run));
                move.Add(new CharAction(mate, CharActionType.Idle));
                moves.Add(move);
            }
            List<BattleAction> actions = new List<BattleAction>();
            actions.Add(new SpawnAction(this, moves));
            actions.Add(new CallFuncAction(GroupMoveEnd));
            RunAction(actions);
        }

        /// <summary>
        /// Only sets the battle's flag; the battle reads it to know the entrance is over.
        /// </summary>
        private void GroupMoveEnd()
        {
            m_Main.IsGroupMoveEnd = true;
        }

        public void PlayMatesAction(CharActionType action)
        {
            // Null entries and dead mates are skipped; the rest get the same action trigger.
            foreach (KeyValuePair<Coordinate, MateController> pair in m_Main.MatesMap)
            {
                if (pair.Value != null && !pair.Value.IsDead)
                {
                    pair.Value.TriggerAction(action);
                }
            }
        }

        public void RemoveHpUIInList(GameObject ui)
        {
            // Removes the given HUD from the list and drops destroyed entries; it does not destroy
            // the object.
            m_HpUIList.RemoveAll(s => s == null || s.gameObject == ui);
        }

        /// <summary>
        /// Where the mates fighting with that colour stand (board effects fly there).
        /// </summary>
        public List<Vector3> GetMateWorldPos(BlockType type)
        {
            List<Vector3> result = new List<Vector3>();
            foreach (KeyValuePair<Coordinate, MateController> pair in m_Main.MatesMap)
            {
                MateInfo info = pair.Value != null ? pair.Value.Info : null;
                // A leader counts for every colour in its LeaderAddedType even when its own
                // blockType is another; null entries are skipped.
                if (info != null && (info.blockType == type || (info.isLeader && info.LeaderAddedType.Contains(type))))
                {
                    result.Add(pair.Value.transform.position);
                }
            }
            return result;
        }

        public Vector3 GetEnemyWorldPos()
        {
            // Vector3.zero stands for "no enemy", so callers get a position even before the enemy
            // is placed.
            return m_Main.Enemy != null ? m_Main.Enemy.transform.position : Vector3.zero;
        }
        #endregion

        #region Targets
        /// <summary>
        /// Always answers a player; its Controller is null when nobody of that side stands there.
        /// </summary>
        public BattleMovePlayer FindCharacterOnCorrdinate(Coordinate pos, CharacterGroup group)
        {
            // For a mate the controller is whatever the map holds at that key, which may itself be
            // null; the enemy matches only at its own BattlePos.
            BattleCharController controller = null;
            if (group == CharacterGroup.Mate)
            {
                MateController mate;
                if (m_Main.MatesMap.TryGetValue(pos, out mate))
                {
                    controller = mate;
                }
            }
            else if (m_Main.Enemy != null && m_Main.Enemy.BattlePos == pos)
            {
                controller = m_Main.Enemy;
            }
            return new BattleMovePlayer(pos, controller);
        }

        /// <summary>
        /// The living characters of a side.
        /// </summary>
        public List<BattleMovePlayer> FindSimpleActionTarget(CharacterGroup group, SkillRangeData range)
        {
            // Mates are listed in the map's order, and the enemy side gives at most one entry;
            // dead characters are never included.
            List<BattleMovePlayer> result = new List<BattleMovePlayer>();
            if (group == CharacterGroup.Mate)
            {
                foreach (KeyValuePair<Coordinate, MateController> pair in m_Main.MatesMap)
                {
                    if (pair.Value != null && !pair.Value.IsDead)
                    {
                        result.Add(new BattleMovePlayer(pair.Key, pair.Value));
                    }
                }
            }
            else if (m_Main.Enemy != null && !m_Main.Enemy.IsDead)
            {
                result.Add(new BattleMovePlayer(m_Main.Enemy.BattlePos, m_Main.Enemy));
            }
            return result;
        }

        /// <summary>
        /// Heals and cleansing go to the caster's own living side; a buff goes to the own side, or
        /// to the other side when it harms; shields and game changes need no target; everything
        /// else strikes the other side: the enemy, or from the enemy the whole team (its normal
        /// attack strikes one mate, a taunting one first).
        /// </summary>
        public List<BattleMovePlayer> FindActionTarget(BattleMovePlayer atker, SkillData skill)
        {
            // The attacker must have a controller, since its group decides which side is own and
            // which is other.
            CharacterGroup own = atker.Controller.CharGroup;
            CharacterGroup other = own == CharacterGroup.Mate ? CharacterGroup.Enemy : CharacterGroup.Mate;
            List<BattleMovePlayer> result = new List<BattleMovePlayer>();
            switch (skill.Type)
            {
                case SkillType.AddHp:
                case SkillType.DeBuffClear:
                case SkillType.Rebirth:
                    // Rebirth shares this branch, so its targets are also the caster's living
                    // mates.
                    result = FindSimpleActionTarget(own, null);
                    break;
                case SkillType.Buff:
                    BattleBuffData buff = BattleBuffDataManager.Instance.GetData(skill.TypeArg1);
                    // A buff counts as harmful when it is of the damage or move-limit kind or has
                    // a negative value; for example Value -20 sends it to the other side, and an
                    // unknown buff id counts as not harmful.
                    bool harm = buff != null && (buff.Type == BattleBuffType.Damage || buff.Type == BattleBuffType.MoveLimit || buff.Value < 0);
                    result = FindSimpleActionTarget(harm ? other : own, null);
                    break;
                case SkillType.Shield:
                case SkillType.ChangeGameThing:
                case SkillType.DamageReduction:
                case SkillType.Crit:
                    // These four leave the list empty; Crit and DamageReduction act as passives
                    // inside the damage steps instead.
                    break;
                default:
                    result = FindSimpleActionTarget(other, null);
                    // The narrowing happens only when the enemy uses its normal skill against more
                    // than one living mate; any other skill from the enemy hits the whole team.
                    if (other == CharacterGroup.Mate && result.Count > 1 && skill.Id == atker.Controller.CharInfo.NormalSkill)
                    {
                        // The first mate in map order with a Mock buff is taken; without one,
                        // Random.Range with an int upper bound excludes it, so for three mates it
                        // picks index 0, 1 or 2.
                        BattleMovePlayer one = result.Find(s => s.Controller.HadBuff(BattleBuffType.Mock));
                        if (one == null)
                        {
                            one = result[Random.Range(0, result.Count)];
                        }
                        result = new List<BattleMovePlayer>();
                        result.Add(one);
                    }
                    break;
            }
            return result;
        }
        #endregion

        #region Damage
        /// <summary>
        /// The attacker's attack times the skill's rate (TypeArg1 percent; 100 when it has none,
        /// and for multiple hits, where TypeArg1 is the number of hits) plus addValue. A match of
        /// more than three blocks hits harder by a third for each block more.
        /// </summary>
        public SkillDamage GetSkillDamage(SkillData skill, BattleMovePlayer atker, BattleMovePlayer target, int addValue, bool useAtkCount, bool isPassiveOrNormal)
        {
            // With no CharInfo the attack is 0, so only addValue is left.
            int attack = atker.Controller.CharInfo != null ? atker.Controller.CharInfo.Attack : 0;
            int rate = skill.TypeArg1;
            if (rate <= 0 || skill.Type == SkillType.MultipleDamage)
            {
                rate = 100;
            }
            // Integer steps: attack 250, TypeArg1 150 and addValue 10 give 250 * 150 / 100 + 10 =
            // 385.
            int value = attack * rate / 100 + addValue;
            if (useAtkCount && atker.AtkCount > 3)
            {
                // With useAtkCount and AtkCount 5 the 385 becomes 385 * 5 / 3 = 641, truncated; an
                // AtkCount of 3 or less leaves it as it is.
                value = value * atker.AtkCount / 3;
            }
            SkillDamage damage = new SkillDamage(value);
            damage.IsNormalAtk = isPassiveOrNormal;
            return damage;
        }

        /// <summary>
        /// The attacker's attack buffs, then its critical passives (TypeArg1 percent chance to
        /// add TypeArg2 percent).
        /// </summary>
        public SkillDamage FixDamageWithAtker(SkillDamage damage, BattleCharController atker)
        {
            SkillDamage result = new SkillDamage(damage);
            result.IsNormalAtk = damage.IsNormalAtk;
            int value = result.Value;
            // The attack-buff change is worked out from the current value and added, so a negative
            // change lowers it.
            value += atker.GetBuffValue(BattleBuffType.AtkChange, value);
            List<int> passives = atker.FindIfPassiveSkillUse(SkillTriggerType.Atk);
            // Each crit passive rolls on its own, so two that both succeed multiply in turn.
            // Random.Range(0, 100) gives 0 to 99, so TypeArg1 100 always crits and 0 never does.
            for (int i = 0; i < passives.Count; i++)
            {
                SkillData crit = SkillDataManager.Instance.GetSafeData(passives[i]);
                if (crit.Type == SkillType.Crit && Random.Range(0, 100) < crit.TypeArg1)
                {
                    // Example: 400 with a 50 percent bonus becomes 400 * 150 / 100 = 600, and the
                    // hit shows in yellow.
                    value = value * (100 + crit.TypeArg2) / 100;
                    result.IsCrit = true;
                }
            }
            // A negative result after the buffs is clamped to 0.
            result.Value = value < 0 ? 0 : value;
            return result;
        }

        /// <summary>
        /// The damage that reaches the target: its defence buffs and damage-reduction passives
        /// (TypeArg1 percent) take their part, unless the skill is holy; a resisted hit does half.
        /// </summary>
        private int GetTargetDamage(SkillDamage damage, BattleCharController target, SkillData skill)
        {
            // Worked example: 600 damage, a defence buff worth 100 gives 500, a 20 percent
            // reduction passive gives 500 * 80 / 100 = 400, and a resisted hit halves it to 200.
            int value = damage.Value;
            if (skill.Type != SkillType.HolyDamage)
            {
                value -= target.GetBuffValue(BattleBuffType.DefChange, value);
                List<int> passives = target.FindIfPassiveSkillUse(SkillTriggerType.BeHit);
                for (int i = 0; i < passives.Count; i++)
                {
                    SkillData reduce = SkillDataManager.Instance.GetSafeData(passives[i]);
                    if (reduce.Type == SkillType.DamageReduction)
                    {
                        value = value * (100 - reduce.TypeArg1) / 100;
                        // The flag is set on the damage object passed in, which DamageSkillAction
                        // shares among all targets, so it stays set for the targets that follow.
                        damage.IsReduction = true;
                    }
                }
            }
            if (damage.IsResist)
            {
                value /= 2;
            }
            // Holy damage skips the defence and reduction steps but is still halved when resisted.
            return value < 0 ? 0 : value;
        }

        private void HitTarget(BattleCharController target, int value, SkillData skill, bool isCrit)
        {
            // Order: number shown, HP lowered, hit effect, hit pose only for a survivor, then the
            // HUD bar; yellow marks a crit and red a plain hit.
            DamageShow show = new DamageShow();
            show.color = isCrit ? Color.yellow : Color.red;
            show.text = "-" + value;
            target.AddDamageShow(show);
            target.GetDamage(value);
            target.ShowHitEffect(skill.SkillAction.HiterParticle, SkillHitPos.HitPos);
            if (target.CurrentHp > 0)
            {
                target.TriggerHit();
            }
            target.ChangeHpShow(-value);
            if (target.CharGroup == CharacterGroup.Enemy)
            {
                // The damage dealt to the enemy is added to the score in full.
                m_Main.ChangeScore(value);
            }
            else
            {
                // The enemy's state is checked by the battle once all hits of a move have landed;
                // a mate falls at once.
                target.RefreshCharState();
            }
        }
        #endregion

        #region Action builders
        /// <summary>
        /// The attacker's part of a skill: pre-effect, the walk up for a melee skill (which marks
        /// the player as moved), the attack or cast pose, and the wait until it lands (with the
        /// flight of a bullet).
        /// </summary>
        public List<BattleAction> AtkPlayerAction(BattleMovePlayer player, BattleMovePlayer target, SkillData skill)
        {
            // Without a target controller the position is null, which leaves out both the walk-up
            // and the bullet.
            Transform targetPos = target != null && target.Controller != null ? target.Controller.transform : null;
            return AtkPlayerAction(player, targetPos, skill);
        }

        public List<BattleAction> AtkPlayerAction(BattleMovePlayer player, Transform targetPos, SkillData skill)
        {
            List<BattleAction> result = new List<BattleAction>();
            BattleCharController atker = player.Controller;
            SkillActionData act = skill.SkillAction;
            // A particle id of 0 means none, here and for the attack and bullet particles below.
            if (act.PreParticle != 0)
            {
                result.Add(new CallFuncAction(() => atker.ShowEffect(act.PreParticle)));
            }
            // Melee means a damage-kind skill with no bullet; other skills are cast where the
            // attacker stands.
            bool melee = string.IsNullOrEmpty(act.Bullet) &&
                (skill.Type == SkillType.Damage || skill.Type == SkillType.MultipleDamage || skill.Type == SkillType.HolyDamage);
            if (melee && targetPos != null)
            {
                // The stop point is taken when the list is built: from x = 0 towards a target at x
                // = 10 with m_MeleeStop 0.7 it is x = 7.
                Vector3 near = Vector3.Lerp(atker.transform.position, targetPos.position, m_MeleeStop);
                result.Add(new CharMoveAction(this, atker, near, m_Main.m_CharMoveTime, 0, CharActionType.Run));
                // The move flag is set at build time, before the walk has been played.
                player.IsMoved = true;
            }
            bool normal = atker.CharInfo != null && skill.Id == atker.CharInfo.NormalSkill;
            CharActionType pose = normal ? CharActionType.Attack : CharActionType.Skill;
            result.Add(new CallFuncAction(() =>
            {
                atker.TriggerAction(pose);
                if (act.AtkParticle != 0)
                {
                    atker.ShowEffect(act.AtkParticle);
                }
            }));
            float landTime = 0;
            if (atker.CharInfo != null && atker.CharInfo.ModelData != null)
            {
                // The wait before the blow lands is the model's attack pre-time for a normal
                // attack and its conjure time for a skill, or 0 when the model data is missing.
                landTime = normal ? atker.CharInfo.ModelData.AttackPreTime : atker.CharInfo.ModelData.ConjureTime;
            }
            result.Add(new DelayTimeAction(landTime));
            if (!string.IsNullOrEmpty(act.Bullet) && targetPos != null)
            {
                // Unlike the melee stop point, these positions are read when the action plays, so
                // the bullet starts from where the attacker stands then.
                result.Add(new CallFuncAction(() => FlyBullet(atker.transform.position, targetPos.position, act)));
                result.Add(new DelayTimeAction(m_BulletTime));
            }
            return result;
        }

        /// <summary>
        /// The bullet runs its own sequence through RunAction, so the caller does not wait on it
        /// and instead waits its own m_BulletTime after firing; when the bullet fails to load,
        /// nothing flies.
        /// </summary>
        private void FlyBullet(Vector3 from, Vector3 to, SkillActionData act)
        {
            GameObject bullet = AssetManager.Instance.LoadInstance(act.Bullet);
            if (bullet != null)
            {
                bullet.transform.position = from;
                List<BattleAction> fly = new List<BattleAction>();
                fly.Add(new DelayTimeAction(m_BulletTime));
                fly.Add(new CallFuncAction(() =>
                {
                    // After the delay the bullet jumps straight to its end point, shows its
                    // particle and is despawned.
                    bullet.transform.position = to;
                    if (act.BulletParticle != 0)
                    {
                        ParticleFactory.CreatParticle(act.BulletParticle, null, to, Vector3.zero, true);
                    }
                    AssetManager.Instance.DeSpawn(bullet);
                }));
                RunAction(fly);
            }
        }

        public List<BattleAction> DamageSkillAction(SkillDamage damage, BattleMovePlayer player, List<BattleMovePlayer> targets, SkillData skill, bool isNormalAtk)
        {
            List<BattleAction> result = new List<BattleAction>();
            // The targets are copied at build time, so later changes to the caller's list do not
            // change who is hit.
            List<BattleMovePlayer> hits = new List<BattleMovePlayer>(targets);
            result.Add(new CallFuncAction(() =>
            {
                // The area effect needs a particle id and more than one target, and appears at the
                // first target's position.
                if (skill.SkillAction.AoeParticle != 0 && hits.Count > 1)
                {
                    ParticleFactory.CreatParticle(skill.SkillAction.AoeParticle, null, hits[0].Controller.transform.position, Vector3.zero, true);
                }
                for (int i = 0; i < hits.Count; i++)
                {
                    BattleCharController target = hits[i].Controller;
                    if (target == null || target.IsDead)
                    {
                        continue;
                    }
                    // A miss shows "Miss" over each living target and deals no damage.
                    if (damage.IsMiss)
                    {
                        DamageShow miss = new DamageShow();
                        miss.text = "Miss";
                        target.AddDamageShow(miss);
                        continue;
                    }
                    // Each target takes its own share from the same base damage through its
                    // defences and passives.
                    HitTarget(target, GetTargetDamage(damage, target, skill), skill, damage.IsCrit);
                }
            }));
            // The wait is computed at build time from the caller's list as the longest hit
            // animation among the targets.
            result.Add(new DelayTimeAction(HitTime(targets)));
            return result;
        }

        private float HitTime(List<BattleMovePlayer> targets)
        {
            // Example: hit animations of 0.5 and 0.8 seconds give 0.8; targets without a
            // controller count as 0, so an empty list gives no wait.
            float time = 0;
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].Controller != null)
                {
                    float t = targets[i].Controller.GetActionLength(CharActionType.Hit);
                    time = t > time ? t : time;
                }
            }
            return time;
        }

        public List<BattleAction> HealSkillAction(SkillDamage damage, BattleMovePlayer player, List<BattleMovePlayer> targets, SkillData skill, bool isNormalAtk)
        {
            List<BattleAction> result = new List<BattleAction>();
            List<BattleMovePlayer> heals = new List<BattleMovePlayer>(targets);
            result.Add(new CallFuncAction(() =>
            {
                for (int i = 0; i < heals.Count; i++)
                {
                    BattleCharController target = heals[i].Controller;
                    if (target == null || target.IsDead)
                    {
                        continue;
                    }
                    // The number shown is the change in CurrentHp, not damage.Value, so going from
                    // 900 to 1000 shows +100 whatever the heal amount was.
                    int before = target.CurrentHp;
                    target.Heal(damage.Value);
                    DamageShow show = new DamageShow();
                    show.color = Color.green;
                    show.text = "+" + (target.CurrentHp - before);
                    target.AddDamageShow(show);
                    target.ShowHitEffect(skill.SkillAction.HiterParticle, SkillHitPos.CharPos);
                    target.ChangeHpShow(target.CurrentHp - before);
                }
            }));
            // No delay is added, so the next action follows right after the heal.
            return result;
        }

        /// <summary>
        /// The buff of TypeArg1 lands on every target.
        /// </summary>
        public List<BattleAction> BuffSkillAction(BattleMovePlayer player, List<BattleMovePlayer> targets, SkillData skill, bool isNormalAtk, bool showEffect)
        {
            List<BattleAction> result = new List<BattleAction>();
            List<BattleMovePlayer> buffed = new List<BattleMovePlayer>(targets);
            result.Add(new CallFuncAction(() =>
            {
                // The buff data is looked up when the action plays, and the same data goes to
                // every living target with the skill's id as its source.
                BattleBuffData data = BattleBuffDataManager.Instance.GetData(skill.TypeArg1);
                for (int i = 0; i < buffed.Count; i++)
                {
                    BattleCharController target = buffed[i].Controller;
                    if (target != null && !target.IsDead)
                    {
                        target.AddBuff(data, skill.Id);
                        if (showEffect)
                        {
                            target.ShowHitEffect(skill.SkillAction.HiterParticle, SkillHitPos.CharPos);
                        }
                    }
                }
            }));
            return result;
        }

        /// <summary>
        /// A board skill: the board hears it (SkillToPan); the enemy's turn waits for it to play.
        /// </summary>
        public List<BattleAction> BlockSkillAction(BattleMovePlayer player, List<BattleMovePlayer> targets, SkillData skill, bool isNormalAtk)
        {
            List<BattleAction> result = new List<BattleAction>();
            List<BattleMovePlayer> hits = new List<BattleMovePlayer>(targets);
            // The board is told when the action plays, with the target list copied at build time.
            result.Add(new CallFuncAction(() => FireSkillToPan(player.Controller, skill, hits)));
            return result;
        }

        private void FireSkillToPan(BattleCharController atker, SkillData skill, List<BattleMovePlayer> targets)
        {
            if (atker.CharGroup == CharacterGroup.Enemy)
            {
                // Only an enemy caster sets the battle's wait for the board skill.
                m_Main.EnemyBlockSkillTime = m_BlockSkillTime;
            }
            SkillToPanEventArg arg = new SkillToPanEventArg();
            arg.Info = new SkillToPanInfo();
            arg.Info.SkillID = skill.Id;
            arg.Info.Pos = atker.transform.position;
            arg.Info.Controller = atker;
            // The caster's position is read at play time; only targets with a controller are
            // passed on, and the caster's exchange-skill buff is noted for the board.
            arg.IsInExchangeSkillBuff = atker.HadBuff(BattleBuffType.ExChangeSkill);
            arg.Target = new List<BattleCharController>();
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].Controller != null)
                {
                    arg.Target.Add(targets[i].Controller);
                }
            }
            EventSystem.Instance.FireSkillToPanEvent(this, arg);
        }

        /// <summary>
        /// The whole living team strikes together: their attacks summed, times TypeArg1 percent.
        /// </summary>
        public List<BattleAction> TogetherAtkAction(BattleMovePlayer player, List<BattleMovePlayer> targets, SkillData skill, bool isNormalAtk)
        {
            List<BattleAction> result = new List<BattleAction>();
            // The team is the caster's living side at build time; later deaths do not remove
            // anyone from the sum or the attack poses.
            List<BattleMovePlayer> team = FindSimpleActionTarget(player.Controller.CharGroup, null);
            List<BattleMovePlayer> hits = targets;
            // With no targets, a mate caster still strikes the enemy when there is one; an enemy
            // caster is left with the empty list.
            if (hits.Count == 0 && m_Main.Enemy != null && player.Controller.CharGroup == CharacterGroup.Mate)
            {
                hits = new List<BattleMovePlayer>();
                hits.Add(m_Main.FindEnemy());
            }
            int sum = 0;
            for (int i = 0; i < team.Count; i++)
            {
                sum += team[i].Controller.CharInfo.Attack;
            }
            // Example: attacks of 100, 150 and 200 sum to 450, and TypeArg1 120 gives 450 * 120 /
            // 100 = 540 before the caster's own buffs and crits are applied; 0 or below counts as
            // 100.
            int rate = skill.TypeArg1 > 0 ? skill.TypeArg1 : 100;
            SkillDamage damage = FixDamageWithAtker(new SkillDamage(sum * rate / 100), player.Controller);
            result.Add(new CallFuncAction(() =>
            {
                for (int i = 0; i < team.Count; i++)
                {
                    team[i].Controller.TriggerAttack();
                }
            }));
            // The wait is only the caster's attack length, taken at build time, before the damage
            // actions appended below.
            result.Add(new DelayTimeAction(player.Controller.GetActionLength(CharActionType.Attack)));
            result.AddRange(DamageSkillAction(damage, player, hits, skill, isNormalAtk));
            return result;
        }

        public List<BattleAction> DeBuffClearSkillAction(BattleMovePlayer player, List<BattleMovePlayer> targets, SkillData skill)
        {
            List<BattleAction> result = new List<BattleAction>();
            List<BattleMovePlayer> cleared = new List<BattleMovePlayer>(targets);
            result.Add(new CallFuncAction(() =>
            {
                for (int i = 0; i < cleared.Count; i++)
                {
                    if (cleared[i].Controller != null)
                    {
                        // Every target with a controller is cleared, dead or alive.
                        cleared[i].Controller.DelDeBuff();
                    }
                }
            }));
            return result;
        }

        public List<BattleAction> ChangeGameThingSkillAction(BattleMovePlayer player, SkillData skill)
        {
            List<BattleAction> result = new List<BattleAction>();
            // The skill is handed to the battle when the action plays.
            result.Add(new CallFuncAction(() => m_Main.ChangeGameThing(skill)));
            return result;
        }

        public List<BattleAction> ShieldSkillAction(BattleMovePlayer player, SkillData skill)
        {
            List<BattleAction> result = new List<BattleAction>();
            // The side is taken at build time; the shield is created and then built when the
            // action plays, in that order.
            CharacterGroup group = player.Controller.CharGroup;
            result.Add(new CallFuncAction(() =>
            {
                m_Main.CreatShield(skill, group);
                m_Main.BuildShield(group);
            }));
            return result;
        }

        /// <summary>
        /// A hit on a shield: it shows the blow and breaks when spent.
        /// </summary>
        public List<BattleAction> ShieldDamageAction(ShieldObject shield)
        {
            List<BattleAction> result = new List<BattleAction>();
            // The hit uses the shield's whole ShieldHp as read when the action plays.
            result.Add(new CallFuncAction(() => shield.Useage(shield.ShieldHp, null)));
            result.Add(new DelayTimeAction(m_BulletTime));
            return result;
        }

        /// <summary>
        /// A board skill stopped at a shield still plays on the board.
        /// </summary>
        public List<BattleAction> ShieldBlockSkillAction(BattleMovePlayer player, List<BattleMovePlayer> targets, SkillData skill, bool isNormalAtk)
        {
            List<BattleAction> result = new List<BattleAction>();
            // The battle hears that the skill is ready for the board before the board skill itself
            // is fired.
            result.Add(new CallFuncAction(m_Main.SendSkillReadyToPanEvent, player.Controller, skill));
            result.AddRange(BlockSkillAction(player, targets, skill, isNormalAtk));
            return result;
        }

        /// <summary>
        /// Passive skills cast in a row, each on the given target or its own targets.
        /// </summary>
        public List<BattleAction> SkillPassiveAction(BattleMovePlayer player, BattleMovePlayer target, List<int> skillIds, int addValue)
        {
            // Each id in turn adds its actions in order, so the passives play one after another;
            // an empty list yields no actions.
            List<BattleAction> result = new List<BattleAction>();
            for (int i = 0; i < skillIds.Count; i++)
            {
                SkillData skill = SkillDataManager.Instance.GetSafeData(skillIds[i]);
                List<BattleMovePlayer> targets;
                if (target != null)
                {
                    targets = new List<BattleMovePlayer>();
                    targets.Add(target);
                }
                else
                {
                    // Without a given target, each passive finds targets for its own skill type.
                    targets = FindActionTarget(player, skill);
                }
                // useAtkCount is false, so the bonus for large matches never applies to passives,
                // and the damage is flagged as normal or passive.
                SkillDamage damage = GetSkillDamage(skill, player, target, addValue, false, true);
                result.AddRange(m_Main.SkillAction(damage, player, targets, skill, true));
            }
            return result;
        }

        /// <summary>
        /// The turn-start buffs of one character act: damage over time hurts it by the buff's value.
        /// </summary>
        public List<BattleAction> BuffAction(BattleMovePlayer player, List<BuffUseInfo> buffs)
        {
            List<BattleAction> result = new List<BattleAction>();
            BattleCharController holder = player.Controller;
            List<BuffUseInfo> acting = new List<BuffUseInfo>(buffs);
            result.Add(new CallFuncAction(() =>
            {
                for (int i = 0; i < acting.Count; i++)
                {
                    // Only damage-over-time buffs act here; the others are skipped, as is a
                    // missing or dead holder.
                    if (holder == null || holder.IsDead || acting[i].Data.Type != BattleBuffType.Damage)
                    {
                        continue;
                    }
                    DamageOperationArg arg = new DamageOperationArg();
                    // The buff's value is worked out with the holder's MaxHp as its base; a value
                    // of 0 or less deals nothing.
                    arg.BaseValue = holder.MaxHp;
                    int value = acting[i].Data.GetBuffValue(arg);
                    if (value > 0)
                    {
                        SkillData skill = SkillDataManager.Instance.GetSafeData(acting[i].SkillId);
                        // The hit is never a crit, so it shows in red, and its effect comes from
                        // the skill that gave the buff.
                        HitTarget(holder, value, skill, false);
                    }
                }
            }));
            // The wait is the holder's hit animation length taken at build time, added even when
            // no buff deals damage.
            result.Add(new DelayTimeAction(holder != null ? holder.GetActionLength(CharActionType.Hit) : 0));
            return result;
        }
        #endregion

        #region Show time and poses
        /// <summary>
        /// The skill casters' moment: the scene is masked and the board hears that skills play.
        /// </summary>
        public void ShowTimeStart(object players)
        {
            if (m_Main.m_3DMask != null)
            {
                m_Main.m_3DMask.enabled = true;
            }
            // The board is told skills have started with false here and told they have ended with
            // true in ShowTimeEnd.
            m_Main.FirePlayerSkillEnd(false);
        }

        public void ShowTimeEnd()
        {
            if (m_Main.m_3DMask != null)
            {
                m_Main.m_3DMask.enabled = false;
            }
            m_Main.FirePlayerSkillEnd(true);
        }

        /// <summary>
        /// Every character faces the way its slot does again.
        /// </summary>
        public void ResetAllCharRot()
        {
            // Null entries and a missing enemy are handled by ResetRot, which skips them.
            foreach (KeyValuePair<Coordinate, MateController> pair in m_Main.MatesMap)
            {
                ResetRot(pair.Value);
            }
            ResetRot(m_Main.Enemy);
        }

        public void ResetCharRot(object player)
        {
            // Any argument that is not a BattleMovePlayer is ignored.
            BattleMovePlayer move = player as BattleMovePlayer;
            if (move != null)
            {
                ResetRot(move.Controller);
            }
        }

        private void ResetRot(BattleCharController controller)
        {
            if (controller != null)
            {
                // The slot is found from the controller's own coordinate and side; without one the
                // rotation stays as it is.
                Transform slot = m_Main.CenterManager.GetCharacterWorldPosByCoordinate(controller.BattlePos, controller.CharGroup);
                if (slot != null)
                {
                    controller.transform.rotation = slot.rotation;
                }
            }
        }

        public void ResetCamera()
        {
            // The battle itself puts the camera back to its start.
            m_Main.InitCamera();
        }
        #endregion

        #region Running
        public void RunAction(BattleAction action)
        {
            // A single action is wrapped in a list and run the same way.
            List<BattleAction> actions = new List<BattleAction>();
            actions.Add(action);
            RunAction(actions);
        }

        public void RunAction(List<BattleAction> actions)
        {
            RunAction(actions, null);
        }

        /// <summary>
        /// Plays the actions one after another; onEnd is called after the last.
        /// </summary>
        public void RunAction(List<BattleAction> actions, Callback onEnd)
        {
            // The list is copied, so the caller may change its own list after the call; each call
            // starts its own coroutine, so two calls run side by side, and the sequence stops if
            // this object is destroyed or deactivated.
            StartCoroutine(RunList(new List<BattleAction>(actions), onEnd));
        }

        private IEnumerator RunList(List<BattleAction> actions, Callback onEnd)
        {
            for (int i = 0; i < actions.Count; i++)
            {
                // Null entries are skipped without a pause.
                if (actions[i] != null)
                {
                    // Yielding the action's Play enumerator makes the coroutine wait until that
                    // action has ended before starting the next.
                    yield return actions[i].Play();
                }
            }
            if (onEnd != null)
            {
                // The end callback runs only after the last action has finished, including for an
                // empty list.
                onEnd();
            }
        }
        #endregion
    }
}
