/*
 * Applies character skills to the puzzle board. Skills queued through LoadSkill run in one batch
 * in PerformSkill, which does one of four things: converts target blocks to another type with a
 * flying effect per block, marks cells for a skill elimination, starts lasting score or skill-cost
 * modifiers, or raises a shield against enemy skills. AtStart must run first, because it supplies
 * the pan scene and the timer that Reset and Update use. Conversion tweens are joined into one
 * DOTween sequence that ends the caller's check node. Elimination batches wait in shared lists
 * until FinishPlaySkill hands them to the pan and advances the check nodes. Lasting modifiers sit
 * in a list that RoundEnd counts down and undoes through ReleaseSkill.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using DG.Tweening;
using UnityEngine.UI;

namespace Garvibex.Core{
    public class PuzzleSkillManager : MonoBehaviour {
        private const float FLYTOPANTIME = 1f;
        private const string SKILLPROFILE = "Pre_SkillProfile";
        /// <summary>
        /// Pan scene given in AtStart; every board query, effect root and check node in this class
        /// is reached through it.
        /// </summary>
        PuzzlePanScene m_panScene;
        Timer m_timer;
        /// <summary>
        /// Set by an AbsorbAttack skill and cleared only by HandleShieldDestory. While true, enemy
        /// conversions still play their flight effect but leave the target blocks unchanged.
        /// </summary>
        bool m_isOnShield = false;
        /// <summary>
        /// Skills waiting for the next PerformSkill call. Only Block-type skills are queued, and
        /// the list is emptied at the end of every PerformSkill.
        /// </summary>
        private List<SkillToPanEventArg> m_skillList = new List<SkillToPanEventArg>();
        public List<SkillToPanEventArg> SkillList{
            get {return m_skillList;}
        }
        public bool IsOnShield{
            get{ return m_isOnShield;}
        }
        /// <summary>
        /// Active lasting modifiers (DeScore and SkillCost) with their remaining round counts,
        /// walked by RoundEnd.
        /// </summary>
        List<LastSkillInfo> m_lastSkillInfo = new List<LastSkillInfo>();
        /// <summary>
        /// Elimination units built by PerformSkill and held until FinishPlaySkill adds them to the
        /// pan.
        /// </summary>
        List<CoreMatchListUnit> m_playerSkillEliminateUnits = new List<CoreMatchListUnit>();
        /// <summary>
        /// Profile effect instances spawned on each cell chosen for elimination; FinishPlaySkill
        /// despawns them.
        /// </summary>
        List<GameObject> m_profiles = new List<GameObject>();
        /// <summary>
        /// Obstacle cells already claimed by the random obstacle pick of an Eliminate skill, so a
        /// later Eliminate skill in the same batch picks different ones; cleared in
        /// FinishPlaySkill.
        /// </summary>
        List<Coordinate> m_skillScenter = new List<Coordinate>();  
        public PuzzlePanScene PanScene{
            get {return m_panScene;}
        }
        /// <summary>
        /// Must run before Reset, since the timer is created only here; Update skips ticking until
        /// then.
        /// </summary>
        public void AtStart(PuzzlePanScene panScene){
            m_panScene = panScene;
            m_timer = new Timer();
        }
        /// <summary>
        /// Drops every queued skill, pending elimination, lasting modifier and pending timer event.
        /// Effects already applied are not undone: lasting modifiers lose their entries without the
        /// restore ReleaseSkill would apply, and profile instances leave the list without a despawn
        /// here.
        /// </summary>
        public void Reset(){
            m_skillList.Clear();
            m_playerSkillEliminateUnits.Clear();
            m_profiles.Clear();
            m_skillScenter.Clear();
            m_lastSkillInfo.Clear();
            m_timer.RemoveAllTimerEvent();
        }
        /// <summary>
        /// Queues a skill for the next PerformSkill; skills whose SkillData type is not Block are
        /// ignored.
        /// </summary>
        public void LoadSkill(SkillToPanEventArg arg){
			SkillData skillData = SkillDataManager.Instance.GetData(arg.Info.SkillID);
            if(skillData.Type == SkillType.Block){
				m_skillList.Add(arg);
            }
        }
        /// <summary>
        /// Counts down every lasting modifier by one round and releases those that drop below zero.
        /// ReleaseSkill removes the entry from the list, so the index advances only for kept
        /// entries. A skill loaded with LastRound 2 goes to 1, then 0, then -1, and is released on
        /// the third call.
        /// </summary>
        public void RoundEnd(){
            int index = 0;
            while(index < m_lastSkillInfo.Count){
                m_lastSkillInfo[index].LastRound -- ;
                if(m_lastSkillInfo[index].LastRound< 0){
                    {ReleaseSkill(m_lastSkillInfo[index]);}
                }else{
                index ++;
                }
            }
        }
        /// <summary>
        /// Undoes what HandleLastRoundSkill applied. DeScore adds the score state back once per
        /// recorded affected type, matching the one Decrease made per entry. SkillCost sets the
        /// spawner cost to the configured SkillCostBlock value. The entry is then removed from the
        /// lasting list.
        /// </summary>
        private void ReleaseSkill(LastSkillInfo info){
            if(info.Type == BSType.DeScore){
                for(int i=0;i < info.AffectTypes.Count;i++){
                    BlockType type = info.AffectTypes[i];
                    BlockInstanceData data = BlockInstanceDataManager.Instance.GetData((int)type);
                    m_panScene.PuzzleCounter.CoreCounter.ChangeScoreState(data.MatchData.MatchType,ScoreChangeType.Add);
                }
            }else if(info.Type == BSType.SkillCost){
                m_panScene.Pan.SkillSpawner.ChangeSkillCost(GameConfigDataManager.Instance.SkillCostBlock);
            }
            m_lastSkillInfo.Remove(info);
        }
        /// <summary>
        /// Runs every queued skill in order and clears the queue. Flight tweens from all skills are
        /// joined into one sequence, so they start together. The sequence ends the given node on
        /// completion unless an Eliminate skill marked cells; then the node is left open and
        /// FinishPlaySkill ends the SkillCheck node instead.
        /// </summary>
        public void PerformSkill(CheckNode node){
            var pan = m_panScene.Pan;
            Sequence sequence = DOTween.Sequence();
            bool hasTriggerDone = true;
            for(int i=0;i<m_skillList.Count;i++){
                SkillToPanEventArg arg = m_skillList[i];
                SkillData skillData = SkillDataManager.Instance.GetData(arg.Info.SkillID);
                // The skill's TypeArg1 selects the block skill row; a missing row is logged and
                // that skill is skipped.
                BlockSkillData data = BlockSkillDataManager.Instance.GetData(skillData.TypeArg1);
                if(data == null){
                    Debug.LogError("Error to spawn skill : " + skillData.TypeArg1);
                    continue;
                }
				// Start point of every fly effect for this skill: the caster's world position
				// converted into the FX front root's local space.
				var offset = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(arg.Info.Pos);
                if(data.SkillType == BSType.TurnBlock){
                    // Picks the converted type. If the first ToType entry is a shield, the shield
                    // variant of a random match type the spawner currently uses is chosen.
                    // Otherwise a random ToType entry is used, and an empty or null list leaves 0.
                    int toType = 0;
                    int buffToType = data.ToBuffType;
                    if(data.ToType != null && data.ToType.Count != 0){
                        if(CoreDefine.IsShield(data.ToType[0])){
                            var types = m_panScene.Pan.Spawner.OnMatchTypes;
                            int indexType = Random.Range(0,types.Count);
                            MatchType mtype = types[indexType];
                            toType = (int)CoreDefine.MatchTypeToShield(mtype);
                        }else{
                            toType = data.ToType[ Random.Range(0,data.ToType.Count)];
                        }

                    }else{
                        // Reached when ToType is null or empty, so no block type is set here.
                        toType = 0;

                    }
                    // The layer is looked up from the buff type when one is set, else from the
                    // block type; only the square placement below reads it.
                    int panType = buffToType == 0? toType : buffToType;
                    PanLayer layer = pan.GetPanlayer(panType);
                    // Nothing happens unless the target is a pan block, a block, or a buff given
                    // by ToBuffType.
                    if(CoreDefine.IsPanBlock(toType)
                                || CoreDefine.IsBlock(toType)
                                || CoreDefine.IsBuff(buffToType)){
                        var blocks = new List<CoreBlock>();
                        var panBlocks = new List<CorePanBlock>();
                        // Random methods gather candidate cells, honour prefer keys, then take up
                        // to ToTargetArg0 of them.
                        if(data.ToTargetType == FindBlockMethods.RowOneRandom || data.ToTargetType == FindBlockMethods.RandomCount){
                            var allBlockCoord = new List<Coordinate>();
                            Dictionary<int, List<Coordinate>> priorDict = new Dictionary<int, List<Coordinate>>();
                            var targetCoords = new List<Coordinate>();
                            var avoidCoords = new List<Coordinate>();
                            // Level avoid coordinates are collected so they can be removed from
                            // the candidates.
                            List<CoordinateData> coordDatas = m_panScene.CurrentLevelData.AvoidCoords;
                            if(coordDatas.Count > 0){
                                for(int x=0;x<coordDatas.Count;x++){
                                    CoordinateData coordData  = coordDatas[x];
                                    avoidCoords.Add(coordData.Coord);
                                }
                            }
                            // RowOneRandom considers only the top row, keeping cells where the
                            // chosen type can be placed.
                            if(data.ToTargetType == FindBlockMethods.RowOneRandom){
                                var row = pan.GetTopRowCoords();
                                for(int j=0;j<row.Count;j++){
                                    var coord = row[j];
                                    if(    (CoreDefine.IsPanBlock(toType) && pan.CanPlacePanBlock(coord) )
                                            || (CoreDefine.IsBlock(toType) && pan.CanPlaceBlock(coord))
                                            || (CoreDefine.IsBuff(toType) && pan.CanPlaceBuff(coord))){
                                        allBlockCoord.Add(coord);
                                    }
                                }
                            }else{
                                // RandomCount asks the pan for every placeable cell of the
                                // matching kind. Shield types also drop the envelope's down
                                // coordinates, and avoid coordinates are subtracted.
                                if(CoreDefine.IsPanBlock(toType)){
                                    allBlockCoord = pan.GetAllPanBlockableCoords(data.ShouldFindAll);
                                }else if(CoreDefine.IsBlock(toType)){
                                    allBlockCoord = pan.GetAllBlockableCoords(data.ShouldFindAll);
                                }else if(CoreDefine.IsBuff(data.ToBuffType)){
                                    allBlockCoord = pan.GetAllBuffableCoords();
                                }
                                if(CoreDefine.IsShield(toType)){
                                    var downCoords = pan.Envelop.GetDownCoords();
                                    allBlockCoord.SubstractList(downCoords);
                                }
                                if(avoidCoords.Count > 0 ){
                                    allBlockCoord.SubstractList(avoidCoords);
                                }
                                
                            }
                            // One candidate list per distinct prefer key, taken from the
                            // filtered candidates of either method.
                            for(int j = 0;j<data.PreferList.Count;j++){
                                int key = data.PreferList[j];
                                if(!priorDict.ContainsKey(key)){
                                    var list = pan.GetPriorCoords(allBlockCoord,key);
                                    priorDict.Add(key,list);
                                }
                            }
                            // With no more candidates than needed, every candidate is taken and no
                            // random pick occurs.
                            if(allBlockCoord.Count <= data.ToTargetArg0){
                                targetCoords = allBlockCoord;
                            }else{
                                // The j-th pick uses PreferList[j], falling back to the first key
                                // once j passes the list; keys [3,5] with ToTargetArg0 4 draw from
                                // 3, 5, 3, 3. A chosen cell is removed from every prefer list and
                                // from the candidates, so it can't be picked twice. An empty
                                // prefer list just loses that pick, and with no prefer keys this
                                // loop does not run.
                                for(int j = 0;j<data.ToTargetArg0 && data.PreferList.Count > 0;j++){
                                    int index = j;
                                    if(j >= data.PreferList.Count){
                                        index = 0;
                                    }
                                    int key = data.PreferList[index]; 
                                    var ls = priorDict[key];
                                    if(avoidCoords.Count > 0){
                                        ls.SubstractList(avoidCoords);
                                    }
                                    if(ls.Count > 0){
                                        int rand = Random.Range(0,ls.Count);            
                                        var coord = ls[rand];
                                        targetCoords.Add(coord);
                                        foreach(KeyValuePair<int,List<Coordinate>> kvp in priorDict){
                                            kvp.Value.Remove(coord);
                                        }
                                        allBlockCoord.Remove(coord);
                                    }else{
                                        continue;
                                    }
                                }
                                // Picks lost to empty prefer lists, or all picks when there are no
                                // prefer keys, are filled with random candidates. Filling stops
                                // when ToTargetArg0 is reached or the candidates run out.
                                if(allBlockCoord.Count != 0){
                                    while(targetCoords.Count < data.ToTargetArg0){
                                        int rand = Random.Range(0,allBlockCoord.Count);
                                        targetCoords.Add(allBlockCoord[rand]);
                                        allBlockCoord.RemoveAt(rand);
                                        if(allBlockCoord.Count == 0){
                                            break;
                                        }
                                    }
                                }
                            }
                            
                            // Chosen cells are resolved to pan-layer objects for pan-block types
                            // and to block-layer objects for everything else, buffs included.
                            for(int j = 0;j<targetCoords.Count;j++){
                                Coordinate coord = targetCoords[j];
                                if(CoreDefine.IsPanBlock(toType)){
                                    panBlocks.Add(pan.PanBlockArray[coord.x,coord.y]);
                                }else{
                                    blocks.Add(pan.BlockArray[coord.x,coord.y]);

                                }
                            }
                        }else{
                            // Other methods use the pan's trigger function for the target method,
                            // with no center cell.
                            TriggerDelegate func = pan.GetTriggerFunc (data.ToTargetType);
                            var input = new TriggerInput(null, data.ToTargetArg0, data.ToTargetArg2);
                            var coords = func(input);
						    var toCoords = new List<Coordinate>();
                            // For jam types, the returned cells covered by a special block become
                            // preferred cells for the square placement.
                            if(CoreDefine.IsJam(toType)){
                                for(int i2 = 0; i2 < coords.Count;i2++){
                                    for(int j2 = 0; j2 < pan.SpecialBlocks.Count;j2++){
                                        if(pan.SpecialBlocks[j2].CoverCoords.Contains(coords[i2])){
                                            toCoords.Add(coords[i2]);
                                        }
                                    }
                                }
                            }
                            // Square methods with a size place one shape of that size. The trigger
                            // result is replaced by all blockable cells, which serve as the
                            // fallback search area.
                            if(CoreDefine.IsSquareMethod(data.ToTargetType) && data.ToTargetArg2 != BlockSize.Default){
                                var newCoords = new List<Coordinate>();
                                coords = pan.GetAllBlockableCoords(false);
                                if(toCoords.Count != 0){
                                    if(pan.TryLocateSize(data.ToTargetArg2,toCoords,layer, newCoords)){
                                        PelviRio.GameDebug.Log("Place to prior coords !");
                                    }
                                    // The preferred coordinates are taken out of the located
                                    // shape, so a placement that reaches only those cells leaves
                                    // newCoords empty and drops to the general attempt. Cells
                                    // that remain from the first attempt are added below.
                                    for(int j2 = 0; j2 <toCoords.Count;j2++){
                                        newCoords.Remove(toCoords[j2]);
                                    }
                                    toCoords.Clear();
                                }
                                // A failed TryLocateSize leaves newCoords empty.
                                if(newCoords.Count == 0 && !pan.TryLocateSize(data.ToTargetArg2,coords,layer,newCoords)){
                                    Debug.LogError("Cant Place Square  " + data.ToTargetArg2);
                                }
                                for(int j2 = 0;j2 <newCoords.Count ;j2++){
                                    var coord = newCoords[j2];
                                    // Layer 0 maps to the pan-block array, any other layer to the
                                    // block array.
                                    if(layer == 0){
                                        panBlocks.Add(pan.PanBlockArray[coord.x,coord.y]);
                                    }else{
                                        blocks.Add(pan.BlockArray[coord.x,coord.y]);
                                    }
                                }
                            }else{
                                // Otherwise each trigger cell is kept only if the chosen type can
                                // be placed there; buffs go to the block list.
                                for(int j2 = 0;j2 < coords.Count;j2++){
                                    var coord = coords[j2];
                                    if(CoreDefine.IsPanBlock(toType) && pan.CanPlacePanBlock(coord)){
                                        panBlocks.Add(pan.PanBlockArray[coord.x,coord.y]);
                                    }else if(CoreDefine.IsBlock(toType) && pan.CanPlaceBlock(coord)){
                                        blocks.Add(pan.BlockArray[coord.x,coord.y]);
                                    }else if(CoreDefine.IsBuff(toType) && pan.CanPlaceBuff(coord)){
                                        blocks.Add(pan.BlockArray[coord.x,coord.y]);
                                    }
                                }
                            }
                        }
                        // Pan-block conversions: one fly effect per target, starting at the caster
                        // offset and landing on the cell after 0.5s.
                        if(CoreDefine.IsPanBlock(toType)){
                            for(int j=0;j<panBlocks.Count;j++){
                                CorePanBlock block = panBlocks[j];
                                Coordinate coord= block.Coord;
                                var to = m_panScene.CoordinateToFXPostion(coord);
                                GameObject fx = AssetManager.Instance.LoadInstance(data.FlyName,
                                                                                   m_panScene.FXManager.FrontRoot.transform,offset,Vector3.zero, Vector3.one);
                                // Exchange-buff skills don't change the block. After the fly
                                // effect, a collect icon of the converted type travels from the
                                // cell to a fixed coordinate, then fires a collect event counting
                                // one such block. Its tween is delayed 0.5s so it starts as the
                                // fly effect lands, which makes the sequence last one second.
                                if(arg.IsInExchangeSkillBuff){
                                    Vector3 rootPos = (Vector3)(CoreUtility.CoordinateToPosition(coord));
                                    GameObject wrapper = AssetManager.Instance.LoadInstance("FX_BlockCollect",
                                                                                            m_panScene.FXManager.FrontRoot.transform,rootPos,Vector3.zero, Vector3.one);
                                    wrapper.GetComponent<Image>().sprite = SpriteUtility.GetSprite(BlockInstanceDataManager.Instance.GetData(toType).Name);
                                    Vector3 rootTarget = (Vector3)(CoreUtility.CoordinateToPosition(new Coordinate(8,10)));
                                    wrapper.SetActive(false);
                                    sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{
                                        AssetManager.Instance.DeSpawn(fx);
                                        wrapper.SetActive(true);
                                    }));
                                    sequence.Join(wrapper.transform.DOLocalMove(rootTarget,0.5f).SetDelay(0.5f).OnComplete(()=>{
                                        AssetManager.Instance.DeSpawn(wrapper);
                                        EliminateCollectArg eliminateArg = new EliminateCollectArg();
                                        var collectCommand = new CoreBlockCollectCommand(m_panScene.Pan);
                                        collectCommand.counter.AddBlock(toType,true,false);
                                        eliminateArg.Commands.Add(collectCommand);
                                        EventSystem.Instance.FireEliminateCollectEvent(this,eliminateArg);
                                    }));
                                }else if(arg.Info.Controller != null){
                                    if(arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy){ 

                                        // A raised shield absorbs enemy conversions: only the
                                        // effect plays and the block keeps its type.
                                        if(m_isOnShield){
                                            sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{           
                                                AssetManager.Instance.DeSpawn(fx);
                                            }));
                                        }else{
                                            // The model changes at once. The cell's visuals
                                            // refresh, the boss flash call runs and any end effect
                                            // plays only when the flight lands.
                                            m_panScene.CheckPanBlockNegativeCollect(block,toType);

                                            pan.PanBlockChangeToType(block,toType);
                                            sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{         
                                                AssetManager.Instance.DeSpawn(fx);                                              
                                                m_panScene.RefreshPanBlock(coord);
                                                m_panScene.PlayBossSkillFlash(false);
                                                if(!string.IsNullOrEmpty(data.FlyEndEffect)){
                                                    m_panScene.FXManager.PlaySkillFlyEndEffect(coord,data.FlyEndEffect,toType);
                                                }
                                            }));
                                        }
                                    }else if(arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Mate){ 

                                        // Mate conversions are never blocked by the shield.
                                        pan.PanBlockChangeToType(block,toType);
                                        sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{  
                                            AssetManager.Instance.DeSpawn(fx);
                                            m_panScene.RefreshCoordinate(coord);
                                            if(!string.IsNullOrEmpty(data.FlyEndEffect)){
                                                m_panScene.FXManager.PlaySkillFlyEndEffect(coord,data.FlyEndEffect,toType);
                                            }
                                        }));
                                    }
                                }

                            }
                            // When an enemy conversion found no target, the boss flash call that
                            // each landing would make still runs once.
                            if(panBlocks.Count == 0 
                               && (!arg.IsInExchangeSkillBuff)
                               && arg.Info.Controller != null 
                               && arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy 
                               && !m_isOnShield ){
                                m_panScene.PlayBossSkillFlash(false);
                            }
                        }else{
                            // Block and buff conversions follow the same flight pattern as pan
                            // blocks.
                            for(int j=0;j<blocks.Count;j++){
                                CoreBlock block = blocks[j];
                                Coordinate coord= block.Coord;
                                Vector3 to = m_panScene.CoordinateToFXPostion(block.Coord);
                                GameObject fx = AssetManager.Instance.LoadInstance(data.FlyName, 
                                                                                   m_panScene.FXManager.FrontRoot.transform, offset, Vector3.zero, Vector3.one);
                                if(arg.IsInExchangeSkillBuff){
                                    Vector3 rootPos = (Vector3)(CoreUtility.CoordinateToPosition(coord));
                                    GameObject wrapper = AssetManager.Instance.LoadInstance("FX_BlockCollect",
                                                                                            m_panScene.FXManager.FrontRoot.transform,rootPos,Vector3.zero, Vector3.one);
                                    wrapper.GetComponent<Image>().sprite = SpriteUtility.GetSprite(BlockInstanceDataManager.Instance.GetData(toType).Name);
                                    Vector3 rootTarget = (Vector3)(CoreUtility.CoordinateToPosition(new Coordinate(8,10)));
                                    wrapper.SetActive(false);
                                    sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{
                                        AssetManager.Instance.DeSpawn(fx);
                                        wrapper.SetActive(true);
                                    }));
                                    sequence.Join(wrapper.transform.DOLocalMove(rootTarget,0.5f).SetDelay(0.5f).OnComplete(()=>{
                                        AssetManager.Instance.DeSpawn(wrapper);
                                        EliminateCollectArg eliminateArg = new EliminateCollectArg();
                                        var collectCommand = new CoreBlockCollectCommand(m_panScene.Pan);
                                        collectCommand.counter.AddBlock(toType,true,false);
                                        eliminateArg.Commands.Add(collectCommand);
                                        EventSystem.Instance.FireEliminateCollectEvent(this,eliminateArg);
                                    }));
                                }else if(arg.Info.Controller != null){
                                    if(arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Mate ){ 
                                        // Add types are resolved per block. Time-limited levels
                                        // use the add-time variant of the block's match type with
                                        // ToArg0; other levels use the add-move variant with
                                        // ToArg1. AddArg is set on a new BlockInstanceData filled
                                        // by CopyDataFrom, not on the manager's row.
                                        if(CoreDefine.IsAdd(toType)){
                                            var type = (BlockType)toType;
                                            int addAmount = 0;
                                            if(m_panScene.CurrentLevelData.LimitType == LimitType.time){
                                                type = CoreDefine.MatchTypeToAddTime(block.MatchType);
                                                addAmount = data.ToArg0;
                                            }else{
                                                type = CoreDefine.MatchTypeToAddMove(block.MatchType);
                                                addAmount = data.ToArg1;
                                            }
                                            var blockData = new BlockInstanceData();
                                            blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData((int)type));
                                            blockData.AddArg = addAmount;
                                            pan.BlockChangeToType(block,blockData,BlockGenerateFromType.CharacterThrow);
                                        }else{
                                            // Other types convert directly, passing the buff type
                                            // along.
                                            pan.BlockChangeToType(block,toType,data.ToBuffType,BlockGenerateFromType.CharacterThrow);
                                        }
                                        sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{                                                                                      
                                            AssetManager.Instance.DeSpawn(fx);
                                            m_panScene.RefreshCoordinate(coord);
                                            if(!string.IsNullOrEmpty(data.FlyEndEffect)){
                                                m_panScene.FXManager.PlaySkillFlyEndEffect(coord,data.FlyEndEffect,toType);
                                            }
                                        }));
                                    }else if(arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy){ 
                                        if(m_isOnShield){
                                            sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{                                                
                                                AssetManager.Instance.DeSpawn(fx);
                                            }));
                                        }else{
                                            // Enemy add conversions draw a random type from the
                                            // pan's OnBattleAddType list regardless of the block's
                                            // match type; only the amount depends on the limit
                                            // type.
                                            if(CoreDefine.IsAdd(toType)){
                                                List<BlockType> addList = null;
                                                int val = 0;
                                                if(m_panScene.CurrentLevelData.LimitType == LimitType.time){
                                                    addList = m_panScene.Pan.OnBattleAddType;
                                                    val = data.ToArg0;
                                                }else{
                                                    addList = m_panScene.Pan.OnBattleAddType;
                                                    val = data.ToArg1;
                                                }
                                                int index = Random.Range(0, addList.Count);
                                                int type = (int)addList[index];
                                                var blockData = new BlockInstanceData();
                                                blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(type));
                                                blockData.AddArg = val;
                                                pan.BlockChangeToType(block,blockData,BlockGenerateFromType.CharacterThrow);
                                            }else{
                                                pan.BlockChangeToType(block,toType,data.ToBuffType,BlockGenerateFromType.CharacterThrow);
                                            }

                                            sequence.Join(fx.transform.DOLocalMove(to,0.5f).OnComplete(()=>{         
                                                AssetManager.Instance.DeSpawn(fx);
                                                m_panScene.RefreshCoordinate(coord);
                                                m_panScene.PlayBossSkillFlash(false);
                                                if(!string.IsNullOrEmpty(data.FlyEndEffect)){
                                                    m_panScene.FXManager.PlaySkillFlyEndEffect(coord,data.FlyEndEffect,toType);
                                                }
                                            }));
                                        }
                                    }

                                }
                            }
                            // Same fallback flash as for pan blocks when a non-shielded enemy
                            // conversion hit nothing.
                            if(blocks.Count == 0 
                               && arg.Info.Controller != null 
                               && arg.Info.Controller.CharGroup == Garvibex.Battle.CharacterGroup.Enemy 
                               && !m_isOnShield ){
                                m_panScene.PlayBossSkillFlash(false);
                            }
                        }
                    }
                }else if(data.SkillType == BSType.Eliminate){
                    // A missing find method is only logged; the skill still proceeds.
                    if(data.ToTargetType == FindBlockMethods.None){
                        Debug.LogError("Error to set Find Block Methods");
                    }
                    var coordList = new List<Coordinate>();
                    var targetCoords = new List<Coordinate>();    
                    var customCoords = new List<Coordinate>();                                 
                    // Center placeholder, replaced when a center is drawn from Centers.
                    var coord = new Coordinate(4,4);
                    // Random methods draw ToTargetArg0 cells from all normal non-buff cells, after
                    // optional obstacle picks.
                    if(data.ToTargetType == FindBlockMethods.RowOneRandom || data.ToTargetType == FindBlockMethods.RandomCount){
                        targetCoords = pan.GetAllNormalSkillNoBuffCoords();
                        // With obstacle preference, obstacles are taken first: all of them if they
                        // fit, else random ones not yet claimed in m_skillScenter. Each draw
                        // removes its candidate, so the loop stops when enough are chosen or
                        // obstacles run out. Already claimed cells are skipped without counting.
                        if(data.PreferType == PreferType.Obstacle){
                            customCoords = pan.GetAllObstacleCoords();
                            if(customCoords.Count != 0){
                                if(customCoords.Count <= data.ToTargetArg0){
                                    coordList.AddRange(customCoords);
                                }else{
                                    while(coordList.Count < data.ToTargetArg0){
                                        int rand = Random.Range(0,customCoords.Count);
                                        if(!m_skillScenter.Contains(customCoords[rand])){
                                            coordList.Add(customCoords[rand]);
                                            m_skillScenter.Add(customCoords[rand]);
                                        }
                                        customCoords.RemoveAt(rand);
                                        if(customCoords.Count == 0){
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Remaining picks come from the general list without repeats, stopping
                        // when it runs out.
                        while(coordList.Count < data.ToTargetArg0){
                            int rand = Random.Range(0,targetCoords.Count);
                            coordList.Add(targetCoords[rand]);
                            targetCoords.RemoveAt(rand);
                            if(targetCoords.Count == 0){
                                break;
                            }
                        }
                    }else{
                        // Centers are copied so failed ones can be dropped. A random center is
                        // tried with the trigger function, and a center that yields no cells is
                        // removed. This repeats until a center gives cells or none remain.
                        if(data.Centers != null && data.Centers.Count != 0){
                            TriggerDelegate func = pan.GetTriggerFunc (data.ToTargetType);
                            var centers = new List<Coordinate>();
                            centers.AddRange(data.Centers);
                            while(targetCoords.Count == 0){
                                int rand = Random.Range(0,centers.Count); 
                                coord = centers[rand];
                                var block = m_panScene.Pan[coord];
                                var input = new TriggerInput(coord,block,data.ToTargetArg0, data.ToTargetArg2);
                                targetCoords = func(input);
                                if(targetCoords.Count == 0){
                                    centers.RemoveAt(rand);
                                    if(centers.Count == 0){
                                        break;
                                    }
                                }
                            }
                        }
                        // Without Centers no cells are found, and the error below is logged.
                        if(targetCoords.Count != 0){
                            coordList.AddRange(targetCoords);
                        }
                    }
                    // All chosen cells form one match unit with the skill trigger type and the
                    // first cell as its last argument. A profile effect marks each cell at its
                    // world position. The unit waits in m_playerSkillEliminateUnits until
                    // FinishPlaySkill.
                    if(coordList.Count != 0){
                        CoreMatchListUnit listUnit = new CoreMatchListUnit(coordList,TriggerType.Skill,BlockProperType.None,coordList[0]);
                        m_playerSkillEliminateUnits.Add(listUnit);
                        for(int j=0;j<coordList.Count;j++){
                            var ccoord = coordList[j];
                            Vector3 pos = m_panScene.CoordinateToWorldPosition(ccoord);
                            GameObject profile = AssetManager.Instance.LoadInstance(data.ProfileName,
                                                                                    m_panScene.FXManager.FrontRoot.transform,Vector3.zero,Vector3.zero,Vector3.one);
                            profile.transform.position = pos;
                            m_profiles.Add(profile);
                        }
                        hasTriggerDone = false;
                    }else{
                        Debug.LogError("PerformSkill: Can't find enough blocks to eliminate!");
                    }
                }else if(data.SkillType == BSType.DeScore || data.SkillType == BSType.SkillCost){
                    // Lasting modifiers apply now and are undone by RoundEnd once their rounds run
                    // out.
                    LoadLastRoundSkill(data, arg.Target);
                }else if(data.SkillType == BSType.AbsorbAttack){
                    // The shield stays up across later PerformSkill calls until
                    // HandleShieldDestory.
                    m_isOnShield = true;
                    m_panScene.PlayShieldFlash(true);
                    GameDebug.Log("Shield start !");
                }
            }
            // The queue is cleared even for skills that were skipped or found no targets.
            m_skillList.Clear();
            if(hasTriggerDone){
                sequence.OnComplete(()=>{
                    node.SetEnd();
                });
            }
            sequence.Play();
        }
        /// <summary>
        /// Builds a lasting modifier, applies it at once through HandleLastRoundSkill, and stores
        /// it for RoundEnd. For DeScore each target must be a mate. A leader records its blockType
        /// once per LeaderAddedType entry, so its score state is decreased, and later restored,
        /// that many times. A blockType of None is not recorded.
        /// </summary>
        private void LoadLastRoundSkill(BlockSkillData data,List<Garvibex.Battle.BattleCharController> targets){
            LastSkillInfo info = new LastSkillInfo();
            info.Skill = data;
            info.LastRound = data.LastRound;
            info.Type = data.SkillType;
            if(info.Type == BSType.DeScore){
                for(int i=0;i<targets.Count;i++){
                    Garvibex.Battle.BattleCharController target = targets[i];
                    var mateInfo = target.CharInfo as Garvibex.Battle.MateInfo;
                    if(mateInfo != null){

                        if(mateInfo.isLeader){
                            for(int j=0;j<mateInfo.LeaderAddedType.Count;j++){
                                if(mateInfo.blockType != BlockType.None){
                                    info.AffectTypes.Add(mateInfo.blockType);
                                    HandleLastRoundSkill(info,mateInfo.blockType);
                                }
                            }
                        }else{
                            if(mateInfo.blockType != BlockType.None){
                                info.AffectTypes.Add(mateInfo.blockType);
                                HandleLastRoundSkill(info,mateInfo.blockType);
                            }
                        }
                    }else{
                        // Non-mate targets are logged and contribute nothing.
                        Debug.LogError("Error to convert blocktype !");
                    }
                }
            }else if(info.Type ==BSType.SkillCost){
                // SkillCost has no affected types; HandleLastRoundSkill ignores the block type for
                // it.
                HandleLastRoundSkill(info,BlockType.None);
            }
            m_lastSkillInfo.Add(info);
        }
        public void StartSkillSpawn(SkillData data){
			
            BlockSkillData skillData = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
            if(skillData != null && skillData.SkillType == BSType.Eliminate){
            }
        }
        /// <summary>
        /// Applies one unit of a lasting modifier. DeScore lowers the score state of the block
        /// type's match type; SkillCost sets the skill spawner's cost to the skill's ToArg0.
        /// ReleaseSkill applies the reverse.
        /// </summary>
        public void HandleLastRoundSkill(LastSkillInfo info,BlockType blockType){
            if(info.Type == BSType.DeScore){
                MatchType mtype = BlockInstanceDataManager.Instance.GetData((int)blockType).MatchData.MatchType;
                m_panScene.PuzzleCounter.CoreCounter.ChangeScoreState(mtype,ScoreChangeType.Decrease);
            }else if(info.Type == BSType.SkillCost){
                m_panScene.Pan.SkillSpawner.ChangeSkillCost(info.Skill.ToArg0);
            }
        }
        /// <summary>
        /// Ends the shield set by an AbsorbAttack skill and stops its flash.
        /// </summary>
        public void HandleShieldDestory(){
            m_isOnShield = false;
            m_panScene.PlayShieldFlash(false);
        } 
        /// <summary>
        /// Completes the elimination started by PerformSkill. Stored units go to the pan as matched
        /// units, profile markers are despawned, and the SkillCheck node is ended. The
        /// EliminateCheck node is then made ready with the pan scene's BlockSwitched value, after
        /// the units already reached the pan. All per-batch state, including the obstacle claims,
        /// is cleared for the next batch.
        /// </summary>
        public void FinishPlaySkill(){
            for(int i=0;i < m_playerSkillEliminateUnits.Count;i++){
                CoreMatchListUnit unit = m_playerSkillEliminateUnits[i];
                m_panScene.Pan.AddMatchedUnit(unit);
            }
            for(int i=0;i < m_profiles.Count;i++){
                AssetManager.Instance.DeSpawn(m_profiles[i]);
            }
            m_panScene.CheckNodes[CheckTag.SkillCheck].SetEnd();
            m_profiles.Clear();
            m_skillList.Clear();
            m_skillScenter.Clear();
            m_playerSkillEliminateUnits.Clear();
            m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(m_panScene.BlockSwitched);
        }

        /// <summary>
        /// Ticks the timer each frame once AtStart has created it.
        /// </summary>
        void Update(){
            if(m_timer != null){
                m_timer.Update();
            }
        }
    }
}
