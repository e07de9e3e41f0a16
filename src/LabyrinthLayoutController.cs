/*
 * Builds the labyrinth board in the scene from layout data and places the target daldedor on it.
 * Awake sizes the board and its grid holders from the first layout. A LoadNewLevel overload then
 * clears the previous level's blocks, accents, daldedors and warp subscriptions, switches the
 * stage and ball-button UI through SetEnvironment, and spawns one controller per block in
 * ParseBlockData. All grid coordinates go through GetBlockPosition, which scales them by
 * BlockScale. PlaceDaldedor spawns the target and passes its died and placed events outward, while
 * hits move it to another stored position and warp blocks switch each other off and on as a group.
 */
using UnityEngine;
using System.Collections.Generic;
using WelreVik;
using EventTracking;
using SimpleJSON;
using UnityEngine.UI;

public class LabyrinthLayoutController : MonoBehaviour 
{	
	public GameObject GrassStage;
	public GameObject RockStage;
	public GameObject WaterStage;
	
	public LabyrinthGame ParentLabyrinthGame;
	public GameObject Board;
	public GameObject BlockHolder;
	public GameObject FloorAccentsHolder;
	public GameObject DaldedorHolder;
	public GameObject BarrierPrefab;
	public GameObject MovingPrefab;
	public GameObject TransportPrefab;
	public GameObject WarpPrefab;
	public GameObject PitfallPrefab;
	public GameObject SpikePrefab;
	public GameObject StartPrefab;
	public GameObject MovingDeathPrefab;
	public GameObject IntervalBarrierPrefab;

	public TargetDaldedorController TargetDaldedor;
	public WaterFloorGenerator _waterFloorGenerator;
	/// <summary>
	/// Set once in Awake to the reciprocal of the first layout's board size in x and z, so one grid
	/// cell spans 1/size of the board's local units; for a 10x10 board it is (0.1, 1, 0.1).
	/// </summary>
	public Vector3 BlockScale{ get; private set ;}

	// PowerUp UI Elements
	public RawImage DiveBallButton;
	public RawImage DuskBallButton;
	public RawImage DiveBallLock;
	public RawImage DuskBallLock;
	public GameObject DiveBallNumOfBalls;
	public GameObject DuskBallNumOfBalls;
	public GameObject PokeballDive;
	public GameObject PokeballDusk;
	public GameObject PokeballDiveModel;
	public GameObject PokeballDuskModel;


	public delegate void OnDaldedorDiedEvent( Daldedor daldedorCaught );
	public event OnDaldedorDiedEvent OnDaldedorDied;
	public delegate void OnDaldedorPlacedEvent( Daldedor daldedorPlaced );
	public event OnDaldedorPlacedEvent OnDaldedorPlaced;
	public delegate void OnDaldedorHitEvent();
	public event OnDaldedorHitEvent OnDaldedorHit;

	/// <summary>
	/// Holds the target spawned by a random PlaceDaldedor; a hit moves this instance rather than
	/// replacing it, and the next random placement destroys it.
	/// </summary>
	private TargetDaldedorController _currentTargetDaldedor;
	/// <summary>
	/// Index into _boardLayouts for the current level; PlaceDaldedor and RandomlyPlaceDaldedor read
	/// their daldedor positions from this layout.
	/// </summary>
	private int _boardIndex = 0;
	private int _daldedorLocationIndex = 0;
	/// <summary>
	/// Index of the last chosen daldedor position; NewRandomInt will not return it again, so
	/// consecutive placements differ whenever a layout has two or more positions.
	/// </summary>
	private int _curDaldedorPosition;
	
	private List<BoardLayout> _boardLayouts = new List<BoardLayout>();
	/// <summary>
	/// Warp controllers of the current level, kept so their events can be removed on reload and so
	/// one warp event can switch every warp.
	/// </summary>
	private List<WarpBlockController> _warpBlockControllers = new List<WarpBlockController>();
	
	
	#region MONOBEHAVIOUR

	private void Awake()
	{
		_boardLayouts = LabyrinthData.Instance.GetAllBoardLayouts();
		
		// Only layout 0's BoardSize is used here, so every later level is placed on this grid
		// whatever its own size.
		BlockScale = new Vector3( 1f / _boardLayouts[0].BoardSize.x, 1f, 1f / _boardLayouts[0].BoardSize.z );
		Board.gameObject.transform.localScale = new Vector3(_boardLayouts[0].BoardSize.x, 1, _boardLayouts[0].BoardSize.z);

		// Shifts the holder so grid cell (0,0) is centred in the board's corner cell: the offset
		// is -scale*size/2 + scale/2, which for a 10-wide board is -0.5 + 0.05 = -0.45 in local
		// units. The same offset goes to all three holders so blocks, accents and daldedors share
		// one grid.
		BlockHolder.transform.localPosition = new Vector3( -( BlockScale.x * ( _boardLayouts[0].BoardSize.x / 2f ) ) + ( BlockScale.x / 2f ), BlockHolder.transform.localPosition.y, -( BlockScale.z * ( _boardLayouts[0].BoardSize.z / 2f ) ) + ( BlockScale.z / 2f ) );
		DaldedorHolder.transform.localPosition = new Vector3( -( BlockScale.x * ( _boardLayouts[0].BoardSize.x / 2f ) ) + ( BlockScale.x / 2f ), DaldedorHolder.transform.localPosition.y , -( BlockScale.z * ( _boardLayouts[0].BoardSize.z / 2f ) ) + ( BlockScale.z / 2f ) );
		FloorAccentsHolder.transform.localPosition = new Vector3( -( BlockScale.x * ( _boardLayouts[0].BoardSize.x / 2f ) ) + ( BlockScale.x / 2f ), FloorAccentsHolder.transform.localPosition.y, -( BlockScale.z * ( _boardLayouts[0].BoardSize.z / 2f ) ) + ( BlockScale.z / 2f ) );	
	}

	#endregion
	
	
	#region LOADING BOARDS
	
	public void LoadNewLevel()
	{
		// Resets the location counter that PlaceDaldedor cycles through.
		_daldedorLocationIndex = 0;
		
		BoardLayout boardLayout;
		// The layout is chosen from the activity's current environment; any other environment
		// falls back to the first layout.
		if (ActivityManager.Instance.EnvironmentType == ActivityManager.GameEnvironmentType.Grass)
		{
			boardLayout = LabyrinthData.Instance.GetBoardLayout(LevelType.Grass);
		}
		else if (ActivityManager.Instance.EnvironmentType == ActivityManager.GameEnvironmentType.Rock)
		{
			boardLayout = LabyrinthData.Instance.GetBoardLayout(LevelType.Rock);
		}
		else if (ActivityManager.Instance.EnvironmentType == ActivityManager.GameEnvironmentType.Water)
		{
			boardLayout = LabyrinthData.Instance.GetBoardLayout(LevelType.Water);
		}
		else
		{
			boardLayout = _boardLayouts[0];
		}

		// Finds the chosen layout's index by reference; if it is not in the list, _boardIndex
		// keeps its previous value.
		for ( int i = 0; i < _boardLayouts.Count; i++ )
		{
			if ( boardLayout == _boardLayouts[i] )
			{
				_boardIndex = i;
				break;
			}
		}

		// Destroy takes effect at the end of the frame, so the old children are still present
		// while the new blocks are spawned below.
		foreach ( Transform child in BlockHolder.transform )
		{
			Destroy( child.gameObject );
		}
		foreach (Transform child in FloorAccentsHolder.transform) 
		{
			Destroy( child.gameObject );
		}
		foreach ( Transform child in DaldedorHolder.transform )
		{
			Destroy( child.gameObject );
		}
		// Handlers are removed before the list is cleared so the destroyed warp blocks no longer
		// call back into this controller.
		for ( int i = 0; i < _warpBlockControllers.Count; i++ )
		{
			_warpBlockControllers[i].OnWarpBlockTriggered -= WarpBlockTriggered;
			_warpBlockControllers[i].OnWarpBlockPokeballExit -= WarpBlockPokeballExit;
		}
		_warpBlockControllers.Clear();
		
		SetEnvironment(ActivityManager.Instance.EnvironmentType);

		ParseBlockData( boardLayout );
		
		// LevelSelect is optional; without it only the label update is skipped.
		if ( ParentLabyrinthGame.LevelSelect != null )
		{
			ParentLabyrinthGame.LevelSelect.UpdateLevelText( boardLayout.LevelName );
		}
	}
	
	/// <summary>
	/// Loads the layout at a list index; an out-of-range index throws before anything is cleared.
	/// </summary>
	public void LoadNewLevel( int index )
	{
		
		_boardIndex = index;
		_daldedorLocationIndex = 0;
		
		if ( ParentLabyrinthGame.LevelSelect != null )
		{
			ParentLabyrinthGame.LevelSelect.UpdateLevelText( _boardLayouts[index].LevelName );
		}
		
		// Converts the layout's LevelType to the environment enum by name, so both enums need
		// matching member names; Enum.Parse throws ArgumentException for a name the environment
		// enum lacks. Here the environment comes from the layout, not from ActivityManager.
		var levelType = (ActivityManager.GameEnvironmentType)System.Enum.Parse( typeof( ActivityManager.GameEnvironmentType ), _boardLayouts[index].LevelType.ToString() );
		
		foreach ( Transform child in BlockHolder.transform )
		{
			Destroy( child.gameObject );
		}
		foreach (Transform child in FloorAccentsHolder.transform) 
		{
			Destroy( child.gameObject );
		}
		foreach ( Transform child in DaldedorHolder.transform )
		{
			Destroy( child.gameObject );
		}
		for ( int i = 0; i < _warpBlockControllers.Count; i++ )
		{
			_warpBlockControllers[i].OnWarpBlockTriggered -= WarpBlockTriggered;
			_warpBlockControllers[i].OnWarpBlockPokeballExit -= WarpBlockPokeballExit;
		}
		_warpBlockControllers.Clear();
	
		SetEnvironment(levelType);
		
		ParseBlockData( _boardLayouts[index] );
		
	}
	
	
	/// <summary>
	/// Turns all three stages off, then enables the one for the environment; a value other than
	/// Grass, Rock or Water leaves every stage off and the ball buttons as they were. Rock makes
	/// only the dusk ball button usable, Water only the dive ball button, and Grass locks both.
	/// </summary>
	public void SetEnvironment(ActivityManager.GameEnvironmentType environment)
	{
		GrassStage.SetActive(false);
		RockStage.SetActive(false);
		WaterStage.SetActive(false);
		
		switch ( environment.ToString() )
		{
		// Grass hides the ball counters and shows both button objects, so the locked buttons
		// show even after a Rock or Water level hid one.
		case "Grass":
			
			GrassStage.SetActive(true);
			
			DiveBallButton.gameObject.SetActive(true);
			DiveBallButton.gameObject.GetComponent<Button>().enabled = false;
			DiveBallButton.enabled = false; 
			DiveBallLock.enabled = true;
			DiveBallNumOfBalls.SetActive(false);
			PokeballDive.SetActive(false);
				
			DuskBallButton.gameObject.SetActive(true);
			DuskBallButton.gameObject.GetComponent<Button>().enabled = false;
			DuskBallButton.enabled = false;
			DuskBallLock.enabled = true;
			DuskBallNumOfBalls.SetActive(false);
			PokeballDusk.SetActive(false);
	
			break;
				
		case "Rock":
				
			RockStage.SetActive(true);

			// Rock and Water deactivate the other ball's button object entirely; Grass and the
			// other of the two reactivate it.
			DiveBallButton.gameObject.SetActive(false);
			DiveBallButton.gameObject.GetComponent<Button>().enabled = false;
			DiveBallButton.enabled = false;
			DiveBallLock.enabled = true;
			DiveBallNumOfBalls.SetActive(false);
			PokeballDive.SetActive(false);

			PokeballDuskModel.transform.localScale = new Vector3(80, 80, 80);
			DuskBallButton.gameObject.SetActive(true);
			DuskBallButton.gameObject.GetComponent<Button>().enabled = true;
			DuskBallButton.enabled = true;
			DuskBallLock.enabled = false;
			DuskBallNumOfBalls.SetActive(true);
			PokeballDusk.SetActive(true);
			
			break;
				
		case "Water":
				
			WaterStage.SetActive(true);

			DuskBallButton.gameObject.SetActive(false);
			DuskBallButton.gameObject.GetComponent<Button>().enabled = false;
			DuskBallButton.enabled = false;
			DuskBallLock.enabled = true;
			DuskBallNumOfBalls.SetActive(false);
			PokeballDusk.SetActive(false);

			PokeballDiveModel.transform.localScale = new Vector3(80, 80, 80);
			DiveBallButton.gameObject.SetActive(true);
			DiveBallButton.gameObject.GetComponent<Button>().enabled = true;
			DiveBallButton.enabled = true;
			DiveBallLock.enabled = false;
			DiveBallNumOfBalls.SetActive(true);
			PokeballDive.SetActive(true);
			
			break;
		}
	
	}	
	
	/// <summary>
	/// Spawns one prefab per block in list order, casting each block to the subclass its Type
	/// names; types the switch does not handle are skipped. Each block is positioned with
	/// GetBlockPosition and parented with worldPositionStays false, so its local position is kept
	/// under the holder.
	/// </summary>
	private void ParseBlockData( BoardLayout boardLayoutData ) 
	{
		Vector3 blockPos = new Vector3();
		Vector3 destination = new Vector3();

		// Rock levels pass this flag to each pitfall; water levels instead build a water floor
		// from the same layout.
		var isRocks = false;
		//Make Waterfloor
		if (boardLayoutData.LevelType.ToString() == "Water")
		{
			_waterFloorGenerator.MakeWaterFloor(boardLayoutData);
		} 
		else if (boardLayoutData.LevelType.ToString() == "Rock")
		{
			isRocks = true;
		}

		for ( int i = 0; i < boardLayoutData.Blocks.Count; i++ ) 
		{
			switch ( boardLayoutData.Blocks[i].Type )
			{
			case BlockType.Barrier:
				BarrierBlock barrierBlock = (BarrierBlock) boardLayoutData.Blocks[i];
				GameObject barrierBlockHolder = Instantiate( BarrierPrefab );
				// Dock log and rope one-by-one barriers get their holder's collider centre moved
				// down to y -0.49.
				if (barrierBlock.BlockType == BarrierBlockType.DockLogOneByOne ||
					barrierBlock.BlockType == BarrierBlockType.DockRopeOneByOne) {
					barrierBlockHolder.GetComponent<BoxCollider>().center = new Vector3(0,-.49f,0);
				}
				// The visual model comes from the block data and is nested inside the generic
				// barrier holder.
				var barrierBlockPrefab = Instantiate(barrierBlock.GetBarrierBlockPrefab());
				barrierBlockPrefab.transform.SetParent(barrierBlockHolder.transform, false);
				BarrierBlockController barrierBlockController = barrierBlockHolder.GetComponent<BarrierBlockController>();
				blockPos = GetBlockPosition( barrierBlock.Position );
				barrierBlockController.Init( blockPos, BlockScale, barrierBlock.Size );
				barrierBlockHolder.transform.SetParent( BlockHolder.transform, false );
				break;
			case BlockType.Moving:
				MovingBlock movingBlock = (MovingBlock) boardLayoutData.Blocks[i];
				GameObject movingBlockHolder = Instantiate( MovingPrefab );
				MovingBlockController movingBlockController = movingBlockHolder.GetComponent<MovingBlockController>();
				blockPos = GetBlockPosition( movingBlock.Position );
				destination = GetBlockPosition( movingBlock.Destination );
				movingBlockController.Init( blockPos, BlockScale, destination, movingBlock.Speed );
				movingBlockController.transform.SetParent(BlockHolder.transform, false );
				break;
			case BlockType.MovingDeath:
				MovingDeathBlock movingDeathBlock = (MovingDeathBlock) boardLayoutData.Blocks[i];
				GameObject movingDeathBlockHolder = Instantiate( MovingDeathPrefab );
				MovingDeathBlockController movingDeathBlockController = movingDeathBlockHolder.GetComponent<MovingDeathBlockController>();
				blockPos = GetBlockPosition( movingDeathBlock.Position );
				destination = GetBlockPosition( movingDeathBlock.Destination );
				movingDeathBlockController.Init( blockPos, BlockScale, destination, movingDeathBlock.Speed );
				movingDeathBlockController.transform.SetParent(BlockHolder.transform, false );
				break;
			case BlockType.Transport:
				TransportBlock transportBlock = (TransportBlock) boardLayoutData.Blocks[i];
				GameObject transportBlockHolder = Instantiate( TransportPrefab );
				TransportBlockController transportBlockController = transportBlockHolder.GetComponent<TransportBlockController>();
				blockPos = GetBlockPosition( transportBlock.Position );
				destination = GetBlockPosition( transportBlock.Destination );
				transportBlockController.Init( blockPos, BlockScale, destination, transportBlock.Speed, transportBlock.PauseTime );
				transportBlockController.transform.SetParent(BlockHolder.transform, false );
				break;
			case BlockType.Warp:
				WarpBlock warpBlock = (WarpBlock) boardLayoutData.Blocks[i];
				GameObject warpBlockHolder = Instantiate( WarpPrefab );
				WarpBlockController warpBlockController = warpBlockHolder.GetComponent<WarpBlockController>();
				blockPos = GetBlockPosition( warpBlock.Position );
				destination = GetBlockPosition( warpBlock.Destination );
				// Subtracting blockPos here and adding it back below yields the destination grid
				// position again; the warp is parented first, so TransformPoint converts that
				// point through its transform under BlockHolder into world space.
				destination = destination - blockPos;
				warpBlockController.transform.SetParent(BlockHolder.transform, false );
				warpBlockController.Init( blockPos, BlockScale, warpBlockController.transform.TransformPoint( blockPos + destination ) );
				// Each warp reports to this controller, which switches all warps together.
				warpBlockController.OnWarpBlockTriggered += WarpBlockTriggered;
				warpBlockController.OnWarpBlockPokeballExit += WarpBlockPokeballExit;

				_warpBlockControllers.Add( warpBlockController );
				
				break;
			case BlockType.Pitfall:
				PitfallBlock pitfallBlock = (PitfallBlock) boardLayoutData.Blocks[i];
				GameObject pitfallBlockHolder = Instantiate( PitfallPrefab );
				PitfallBlockController pitfallBlockController = pitfallBlockHolder.GetComponent<PitfallBlockController>();
				blockPos = GetBlockPosition( pitfallBlock.Position );
				pitfallBlockController.IsRock = isRocks;
				pitfallBlockController.Init( blockPos, BlockScale );
				pitfallBlockController.transform.SetParent(BlockHolder.transform, false );
				break;
			case BlockType.Spike:
				SpikeBlock spikeBlock = (SpikeBlock) boardLayoutData.Blocks[i];
				GameObject spikeBlockHolder = Instantiate( SpikePrefab );
				SpikeBlockController spikeBlockController = spikeBlockHolder.GetComponent<SpikeBlockController>();
				// The spike's height comes from the spawned prefab's world y, not from the
				// layout's y.
				blockPos = GetBlockPosition( new Vector3( spikeBlock.Position.x, spikeBlockHolder.transform.position.y, spikeBlock.Position.z ) );
				spikeBlockController.Init( blockPos, BlockScale, spikeBlock.Interval, spikeBlock.StartDelay );
				spikeBlockController.transform.SetParent(BlockHolder.transform, false );
				break;
			case BlockType.IntervalBarrier:
				IntervalBarrierBlock intervalBarrierBlock = (IntervalBarrierBlock) boardLayoutData.Blocks[i];
				GameObject intervalBarrierBlockHolder = Instantiate( IntervalBarrierPrefab );
				IntervalBarrierBlockController intervalBarrierBlockController = intervalBarrierBlockHolder.GetComponent<IntervalBarrierBlockController>();
				blockPos = GetBlockPosition( intervalBarrierBlock.Position );
				intervalBarrierBlockController.Init( blockPos, BlockScale, intervalBarrierBlock.Interval );
				intervalBarrierBlockController.transform.SetParent(BlockHolder.transform, false );
				break;
			case BlockType.Start:
				StartBlock startBlock = (StartBlock) boardLayoutData.Blocks[i];
				GameObject startBlockHolder = Instantiate( StartPrefab );
				StartBlockController startBlockController = startBlockHolder.GetComponent<StartBlockController>();
				blockPos = GetBlockPosition( startBlock.Position );
				startBlockController.Init( blockPos, BlockScale );
				startBlockController.transform.SetParent(BlockHolder.transform, false );
				// Hands the spawned start block to the parent game.
				ParentLabyrinthGame.SetStartBlock( startBlockHolder );
				break;
			case BlockType.FloorAccent:
				FloorAccentBlock floorAccentBlock = (FloorAccentBlock) boardLayoutData.Blocks[i];
				GameObject floorAccentBlockHolder = Instantiate( floorAccentBlock.GetFloorAccentPrefab() );
				FloorAccentController floorAccentController = floorAccentBlockHolder.GetComponent<FloorAccentController>();
				blockPos = GetBlockPosition( floorAccentBlock.Position );
				floorAccentController.Init( blockPos, BlockScale );
				// Floor accents go under FloorAccentsHolder instead of BlockHolder.
				floorAccentController.transform.SetParent(FloorAccentsHolder.transform, false );
				break;
			}

		}
		
	}

	#endregion

	
	#region DALDEDOR PLACEMENT
	/// <summary>
	/// Returns a random index in [0, listLength) other than curPos, using the int overload of
	/// Random.Range, whose upper bound is exclusive. With fewer than two entries it returns 0 at
	/// once, because with one entry and curPos 0 the loop could never end. Example: listLength 3
	/// and curPos 1 give 0 or 2. A curPos outside the range keeps the first draw.
	/// </summary>
	private int NewRandomInt( int curPos, int listLength )
	{
		if ( listLength < 2 )
		{
			return 0;
		}
		
		var newInt = Mathf.RoundToInt( UnityEngine.Random.Range( 0, listLength ) );
		while ( newInt == curPos )
		{
			newInt = Mathf.RoundToInt( UnityEngine.Random.Range( 0, listLength ) );
		}
		
		return newInt;
	}
	
	/// <summary>
	/// Moves the existing target to a new position after a hit instead of spawning another.
	/// DetachChildren unparents every child of DaldedorHolder; because the target is unparented
	/// when its position is set, re-parenting with worldPositionStays false makes blockPos its
	/// local position.
	/// </summary>
	private void RandomlyPlaceDaldedor()
	{
		
		int newPos = NewRandomInt( _curDaldedorPosition, _boardLayouts[_boardIndex].DaldedorPositions.Count );
		
		_curDaldedorPosition = newPos;
		
		var blockPos = GetBlockPosition( _boardLayouts[_boardIndex].DaldedorPositions[_curDaldedorPosition] );
		
		DaldedorHolder.transform.DetachChildren();

		_currentTargetDaldedor.Init( blockPos, BlockScale );
		_currentTargetDaldedor.transform.position = blockPos;
		_currentTargetDaldedor.transform.SetParent( DaldedorHolder.transform, false );
		
	}
	
	/// <summary>
	/// With isRandom true, replaces the current target with a new one at a position different from
	/// the last, subscribes to its died and hit events, and raises OnDaldedorPlaced. With false, it
	/// spawns a pikachu from DaldedorData at the layout's first position; that instance is not
	/// stored, subscribed to or announced.
	/// </summary>
	public void PlaceDaldedor( bool isRandom = true )
	{	
		
		if ( isRandom == true )
		{
			// Destroy the current daldedor if there is one.
			if ( _currentTargetDaldedor != null )
			{
				Destroy( _currentTargetDaldedor.gameObject );
			}
			
			_currentTargetDaldedor = Instantiate( TargetDaldedor );
	
			int newPos = NewRandomInt( _curDaldedorPosition, _boardLayouts[_boardIndex].DaldedorPositions.Count );
			
			_curDaldedorPosition = newPos;
			
			var blockPos = GetBlockPosition( _boardLayouts[_boardIndex].DaldedorPositions[newPos] );		
			
			_currentTargetDaldedor.OnDaldedorDied += DaldedorDied;
			_currentTargetDaldedor.OnDaldedorHit += DaldedorHit;
			
			// The layout decides which daldedor comes next.
			Daldedor daldedor = _boardLayouts[_boardIndex].GetNextDaldedor();
			_currentTargetDaldedor.Init( blockPos, BlockScale, daldedor );
			// Position is set before parenting so that, with worldPositionStays false, blockPos
			// ends up as the local position under DaldedorHolder.
			_currentTargetDaldedor.transform.position = blockPos;
			_currentTargetDaldedor.transform.SetParent( DaldedorHolder.transform, false );
			
			// The counter wraps: with three positions it runs 0, 1, 2, 0.
			if ( _daldedorLocationIndex == _boardLayouts[_boardIndex].DaldedorPositions.Count - 1)
			{
				_daldedorLocationIndex = 0;
			}
			else
			{
				_daldedorLocationIndex++;
			}
			
			DaldedorPlaced(daldedor);
		}
		else
		{
			var newTargetDaldedor = Instantiate( TargetDaldedor );
			var blockPos = GetBlockPosition( _boardLayouts[_boardIndex].DaldedorPositions[0] );
			var daldedor = DaldedorData.Instance.GetDaldedor("pikachu");
			
			newTargetDaldedor.Init( blockPos, BlockScale, daldedor );
			newTargetDaldedor.transform.position = blockPos;
			newTargetDaldedor.transform.SetParent( DaldedorHolder.transform, false );
		}
	}
	
	private void DaldedorDied( Daldedor daldedorCaught )
	{
		// Throws NullReferenceException if no one has subscribed to OnDaldedorDied.
		OnDaldedorDied( daldedorCaught );
	}
	
	/// <summary>
	/// A hit relocates the same target instead of replacing it.
	/// </summary>
	private void DaldedorHit()
	{
		RandomlyPlaceDaldedor();
	}
	
	private void DaldedorPlaced( Daldedor daldedorPlaced )
	{
		// Throws NullReferenceException if no one has subscribed to OnDaldedorPlaced.
		OnDaldedorPlaced( daldedorPlaced );
	}

	/// <summary>
	/// Any warp's trigger disables every warp of the level, and the pokeball's exit re-enables them
	/// all, so no warp fires again until that exit.
	/// </summary>
	private void WarpBlockTriggered()
	{
		for ( int i = 0; i < _warpBlockControllers.Count; i++ )
		{
			_warpBlockControllers[i].DisableWarpBlock();
		}
	}

	private void WarpBlockPokeballExit()
	{
		for ( int i = 0; i < _warpBlockControllers.Count; i++ )
		{
			_warpBlockControllers[i].EnableWarpBlock();
		}
	}

	#endregion


	#region HELPERS

	/// <summary>
	/// Maps a grid coordinate to holder-local space: x and z are multiplied by BlockScale while y
	/// passes through unchanged. Example: on a 10x10 board, grid (3, 0.2, 5) becomes (0.3, 0.2,
	/// 0.5).
	/// </summary>
	private Vector3 GetBlockPosition( Vector3 GridLocation )
	{
		return new Vector3( GridLocation.x * BlockScale.x, GridLocation.y, GridLocation.z * BlockScale.z );
	}

	#endregion

}
