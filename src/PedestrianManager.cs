/*
 * Streams pedestrians around the player on a grid of square cells whose side is
 * PEDESTRIAN_MATRIX_FAR. Start builds a fixed pool of inactive pedestrians, sized by quality
 * level, and loads the waypoints plus a per-cell table of waypoint ranges. Whenever the player
 * enters a new cell, Update releases pooled pedestrians outside the surrounding 3x3 block of cells
 * and clears the flags of cells that have left it. It then fills each newly reached neighbour cell
 * from its waypoint range, using the animacao methods. A pool slot counts as free while its i and
 * j are negative, and configurePedestrian claims a slot by writing its cell indices. A separate
 * pair of flags and a timer track a scare that calms down after 10 seconds or when the player
 * changes cell.
 */
using UnityEngine;
using System;
using System.Collections;

public class PedestrianManager : MonoBehaviour {
	/// <summary>
	/// Side length of one grid cell in world units; PedestrianDebugQuadrante reads it to draw the
	/// same cells.
	/// </summary>
	public static int PEDESTRIAN_MATRIX_FAR = 50;
	public GameObject[] prefabInstances;
	Transform player;
	public Transform[] poolTransforms;
	public GameObject[] poolGameObjects;
	public PedestrianPoolObject[] poolPedestrianObject;

	WaypointsListData listData;

	PedestrianWaypointData[] lstWaypoint;

	int sizeQuantidadeI;
	int sizeQuantidadeJ;
	/// <summary>
	/// Keeps its default of 1 when the quality level is 7 or higher, because none of the branches
	/// in Start apply.
	/// </summary>
	private int maxChars = 1;

	public Transform[] squaresDebug;
	public Material materialForDebug;

	int oldPlayerPosI = 0;
	int oldPlayerPosJ = 0;

	int ijPlayerI = 0;
	int ijPlayerJ = 0;

	/// <summary>
	/// Scratch vectors that each animacao method overwrites before use, so nothing carries over
	/// between calls.
	/// </summary>
	Vector3 desloc = Vector3.zero;
	Vector3 deslocRotation = Vector3.zero;
	/// <summary>
	/// Marks cells whose pedestrians have already been spawned, so staying in the neighbourhood
	/// does not spawn them again.
	/// </summary>
	bool[,] ijActive;

	/// <summary>
	/// Offsets for the centre cell and its eight neighbours; sizeMascara must match the nine rows.
	/// </summary>
	private int[,] mascara = new int[,]{{0,0}, {0,-1}, {0, 1}, {-1, 0}, {1, 0}, {-1, 1}, {1, -1}, {1, 1}, {-1, -1}};
	private int sizeMascara = 9;

	void Start () {
		#region MAX CHARACTERS
		//SETA O QUANTITATIVO MÁXIMO DE PEDESTRES
		if(QualitySettings.GetQualityLevel() < 2)
		{
			maxChars = 10;
		}
		else if(QualitySettings.GetQualityLevel() < 4)
		{
			maxChars = 20;
		}
		else if(QualitySettings.GetQualityLevel() < 7)
		{
			maxChars = 40;
		}
		#endregion
		poolTransforms = new Transform[maxChars];
		poolPedestrianObject  = new PedestrianPoolObject[maxChars];
		poolGameObjects = new GameObject[maxChars];
		for(int i = 0; i < maxChars; i++)
		{
			// Cycles through the prefabs: with 3 prefabs, slot 4 uses prefab 1. At least one
			// prefab is needed.
			GameObject go = Instantiate(prefabInstances[i % prefabInstances.Length]);

			poolGameObjects[i] = go;
			poolGameObjects[i].SetActive(false);
			poolTransforms[i] = go.transform;
			poolPedestrianObject[i] = poolGameObjects[i].GetComponent<PedestrianPoolObject>();
			poolGameObjects[i].name = "Pedestre "+i;
		}

		ArrayList dataPedestrians = new SavePedestriansToFile().Load(SavePedestriansToFile.PEDESTRIAN_DATA);
		ArrayList dataWaypoints = new SavePedestriansToFile().Load(SavePedestriansToFile.WAYPOINT_LIST_DATA);
		lstWaypoint = new PedestrianWaypointData[dataPedestrians.Count];

		// Only the first entry is read; its ijQuantidade is indexed [i, j, 0] for a start index
		// into lstWaypoint and [i, j, 1] for a count.
		listData  = (WaypointsListData)dataWaypoints[0];

		for(int i = 0; i < dataPedestrians.Count; i++)
		{
			lstWaypoint[i] = (PedestrianWaypointData)dataPedestrians[i];
		}

		sizeQuantidadeI = listData.ijQuantidade.GetLength(0);
		sizeQuantidadeJ = listData.ijQuantidade.GetLength(1);

		ijActive = new bool[sizeQuantidadeI, sizeQuantidadeJ];
		for(int i = 0; i < sizeQuantidadeI; i++)
		{
			for(int j = 0; j < sizeQuantidadeJ; j++)
			{
				ijActive[i,j] = false;
			}
		}

	}

	/// <summary>
	/// The two flags gate each other: a scare sets AlreadyScared and clears Pacified, and pacifying
	/// does the reverse. After a cell change both are false, so either action can run next.
	/// </summary>
	bool AlreadyScared = false;
	bool Pacified = false;

	/// <summary>
	/// Method to Scare all pedestrians nearby of the player if they're not police officers)
	/// </summary>
	/// <seealso cref="PacifyPedestrians()"/>
	public void ScareActivePedestrians(){
		// if already scared...
		if(AlreadyScared)
			return;
		
		// scare all active pedestrians
		for(int i = 0; i < maxChars; i++)
		{
			// A slot with -1 indices is idle in the pool and is skipped.
			if(poolPedestrianObject[i].i == -1 || poolPedestrianObject[i].j == -1)
				continue;
			
			if(poolPedestrianObject[i].actionController.healthHandler.IsAlive) {
				if(!poolPedestrianObject[i].actionController.healthHandler.isNotAGoodCop) {
					//Scares pedestrian
					poolPedestrianObject[i].actionController.aiStateMachine.ChangeState((int)PedestrianAIStates.Scared);
					poolPedestrianObject[i].actionController.StartAction
						(PedestrianActionsController.PedestrianActions.Scared, UnityEngine.Random.Range(0f, 0.5f));
				} else if(poolPedestrianObject[i].actionController.healthHandler.isNotAGoodCop) {
					poolPedestrianObject[i].actionController.aiStateMachine.ChangeState((int)PoliceBehaviourStates.None);
				}
			}
		}

		Pacified = false;
		AlreadyScared = true;
	}

	/// <summary>
	/// Puts living, non-police active pedestrians back to Walking and replays their LastAction.
	/// Police keep whatever state the scare left them in.
	/// </summary>
	void PacifyPedestrians(){

		// if already pacified...
		if(Pacified)
			return;
		
		// calm down and resume all active pedestrians
		for(int i = 0; i < maxChars; i++)
		{
			if(poolPedestrianObject[i].i != -1 && poolPedestrianObject[i].j != -1)
			{
				if(poolPedestrianObject[i].actionController.healthHandler.IsAlive && !poolPedestrianObject[i].actionController.healthHandler.isNotAGoodCop) {
					poolPedestrianObject[i].actionController.aiStateMachine.ChangeState((int)PedestrianAIStates.Walking);
					poolPedestrianObject[i].actionController.StartAction(
						poolPedestrianObject[i].actionController.LastAction);
				}
			}
		}

		AlreadyScared = false;
		Pacified = true;
	}

	/// <summary>
	/// Grows by deltaTime only while a scare is active; once it passes MaxScaredTimer the
	/// pedestrians are pacified and the timer starts again at zero.
	/// </summary>
	float ScaredTimer;
	const float MaxScaredTimer = 10;

	void PedestrianStateManager(){
		if(AlreadyScared) {
			ScaredTimer += Time.deltaTime;

			if(ScaredTimer > MaxScaredTimer)
			{
				PacifyPedestrians();
				ScaredTimer = 0;
			}
		}
	}

	bool calculatePlayerPos() {
		// The int cast truncates toward zero, so the +1 for non-negative coordinates keeps cells
		// 50 units wide on both sides of zero. For example, x = 120 gives 2 + 1 = 3, x = -30 gives
		// 0, and x = -70 gives -1, each before offsetI is added.
		ijPlayerI = (int)(player.position.x / PEDESTRIAN_MATRIX_FAR);
		ijPlayerJ = (int)(player.position.z / PEDESTRIAN_MATRIX_FAR);

		int oneX = (player.position.x < 0 ? 0 : 1);
		int oneZ = (player.position.z < 0 ? 0 : 1);

		ijPlayerI+=listData.offsetI + oneX;
		ijPlayerJ+=listData.offsetJ + oneZ;

		// The old position starts at (0, 0), so the first call reports a change unless the player
		// begins in cell (0, 0).
		if(ijPlayerI != oldPlayerPosI || ijPlayerJ != oldPlayerPosJ) {
			oldPlayerPosI = ijPlayerI;
			oldPlayerPosJ = ijPlayerJ;

			// Moving to a new cell calms any scared pedestrians and resets the scare state, so a
			// scare only lasts while the player stays in one cell.
			if(AlreadyScared)
				PacifyPedestrians();
			AlreadyScared = false;
			Pacified = false;
			ScaredTimer = 0;

			return true;
		}

		return false;
	}

	int ctdRandom = 0;
	void Update () {

		//Inicializa o player para achar os pedestres próximos dele
		if(player == null) 
		{
			// Tracks the main camera transform and retries each frame until it exists.
			player = GTA2GameManager.instance.MainCameraTransform;
			if(player == null) 
			{
				return;
			}
		}




		if(calculatePlayerPos()) {
			//Reseta a matriz para que eles possam verificar se estão na região a que pertencem ou se essa foi modificada
			int ijPlayerPosI = ijPlayerI;
			int ijPlayerPosJ = ijPlayerJ;

			// Frees every active pedestrian whose cell is not among the nine cells around the new
			// player cell.
			for(int i = 0; i < poolPedestrianObject.Length; i++)
			{
				if(poolPedestrianObject[i].i < 0)
					continue;
				bool equal  = false;

				for(int j = 0; j < sizeMascara; j++)
				{
					int i1 = ijPlayerPosI + mascara[j, 0];
					int j1 = ijPlayerPosJ + mascara[j, 1];

					if(i1 == poolPedestrianObject[i].i && j1 == poolPedestrianObject[i].j)
					{
						equal = true;
						break;
					}
				}

				if(!equal)
				{
					poolPedestrianObject[i].i = -1;
					poolPedestrianObject[i].j = -1;
					poolPedestrianObject[i].RemovedFromPool();
					poolGameObjects[i].SetActive(false);
				}
			}


			// Clears the flag of every cell outside the new neighbourhood, so that re-entering one
			// of those cells later spawns its pedestrians again.
			for(int i = 0; i < sizeQuantidadeI; i++)
			{
				for(int j = 0; j < sizeQuantidadeJ; j++)
				{
					if(ijActive[i,j])
					{
						bool equal  = false;

						for(int k = 0; k < sizeMascara; k++)
						{
							int i1 = ijPlayerPosI + mascara[k, 0];
							int j1 = ijPlayerPosJ + mascara[k, 1];

							if(i1 == i && j1 == j)
							{
								equal = true;
								break;
							}
						}

						if(!equal)
						{
							ijActive[i,j] = false;
						}
					}
				}
			}

			bool stop = false;

			for(int k = 0; k < sizeMascara; k++)
			{
				int i1 = ijPlayerPosI + mascara[k, 0];
				int j1 = ijPlayerPosJ + mascara[k, 1];

				// Skips neighbours that fall outside the grid, for example when the player is on
				// an edge cell.
				if(i1 >= sizeQuantidadeI || j1 >= sizeQuantidadeJ || i1 < 0 || j1 < 0)
				{
					continue;
				}

				if(ijActive[i1,j1])
					continue;
				ijActive[i1,j1] = true;

				// Example: begin 40 and quantidade 6 spawn from waypoints 40 through 45.
				int begin = listData.ijQuantidade[i1,j1,0];
				int quantidade = listData.ijQuantidade[i1,j1,1];
				int end = (begin + quantidade);

				for(int i = begin; i < end; i++)
				{
					// The test uses the global waypoint index, so only entries 0 to 4 of
					// lstWaypoint are always placed. Every other entry is placed when Range(0,10),
					// which gives 0 to 9, returns 0, 1 or 2, a 3 in 10 chance.
					bool drawForBegin = (i < 5 ? true : UnityEngine.Random.Range(0,10) < 3);

					if(drawForBegin)
					{
						int index = getFromPool();

						// When the pool is full, this break and the check after the loop end all
						// spawning for this move. The current cell keeps its flag, and cells not
						// yet reached stay unflagged.
						if(index < 0)
						{
							stop = true;
							break;
						}

						// Values 3 to 11, nine out of twelve, mean walking. A waypoint whose next
						// point is (0, 0, 0) cannot walk, so it rerolls to 0 (alone), 1 (pair) or
						// 2 (trio).
						int tipoAnimacao = UnityEngine.Random.Range(0,12);

						if(tipoAnimacao >= 3)
						{
							bool lstNext = (lstWaypoint[i].xNext == 0 && lstWaypoint[i].yNext == 0 && lstWaypoint[i].zNext == 0 ? false : true);
							tipoAnimacao = (lstNext ? tipoAnimacao : UnityEngine.Random.Range(0,3));
						}


						if(tipoAnimacao == 0)
						{
							animacaoPessoaSozinha(index, i1, j1, lstWaypoint[i]);
						}
						else if(tipoAnimacao == 1)
						{
							animacao2PessoasConversando(index, i1, j1, lstWaypoint[i]);
						}
						else if(tipoAnimacao == 2)
						{
							animacao3PessoasConversando(index, i1, j1, lstWaypoint[i]);
						}
						else if(tipoAnimacao >= 3)
						{
							animacaoPessoaAndando(index, i1, j1, lstWaypoint[i], 
								new Vector3(lstWaypoint[i].xNext, lstWaypoint[i].yNext, lstWaypoint[i].zNext));
						}
					}
				}

				if(stop)
					break;
			}
		}


		//Controla os estados dos pedestres e da polícia e as ações "especiais" dos pedestres de forma centralizada, para que exista o controle geral
		PedestrianStateManager();
	}

	/// <summary>
	/// The leader stands 0.5 behind the waypoint on z with a random yaw. Each companion claims its
	/// own slot and is simply left out when the pool is empty. configurePedestrian must run before
	/// the next getFromPool, otherwise that call would return the same slot.
	/// </summary>
	public void animacao3PessoasConversando(int indiceOnPool, int indiceI, int indiceJ, PedestrianWaypointData data) {

		deslocRotation = Vector3.zero;
		deslocRotation.y = UnityEngine.Random.Range(0,360);
		configurePedestrian(indiceOnPool, indiceI, indiceJ);
		desloc.x = data.x;
		desloc.y = data.y;
		desloc.z = data.z - 0.5f;
		poolTransforms[indiceOnPool].position = desloc;
		poolTransforms[indiceOnPool].eulerAngles = deslocRotation;

		RaycastHit hit;
		// Casts 2 units down from 1 unit above the pedestrian, so ground up to 1 unit below the
		// waypoint is snapped to; with no hit the waypoint height is kept.
		if (Physics.Raycast(poolTransforms[indiceOnPool].position + Vector3.up, -poolTransforms[indiceOnPool].up, out hit, 2, (int)LayerMasks.Ground))
		{
			poolTransforms[indiceOnPool].position = hit.point;
		}

		// Range(0,4) gives 0 to 3, one of four actions; each group member maps the numbers to
		// actions in a different order.
		int action = UnityEngine.Random.Range(0,4);
		poolPedestrianObject[indiceOnPool].BeginAnimation(
			(action == 0 ? PedestrianPoolObject.PedestrianPoolActions.Idle0 :
				(action == 1 ? PedestrianPoolObject.PedestrianPoolActions.Idle1 : 
					(action == 2? PedestrianPoolObject.PedestrianPoolActions.TalkAngry :
						PedestrianPoolObject.PedestrianPoolActions.Idle2))));


		int newIndex = getFromPool();
		if(newIndex >= 0)
		{
			configurePedestrian(newIndex, indiceI, indiceJ);

			// Parenting to the leader makes the local offset (1, 0, 0.8) follow the leader's yaw.
			// Re-parenting to the leader's parent with world position kept then detaches the
			// companion in place.
			poolTransforms[newIndex].SetParent(poolTransforms[indiceOnPool], true);
			desloc.x = 1;
			desloc.y = 0;
			desloc.z = 0.8f;
			poolTransforms[newIndex].localPosition = desloc;
			poolTransforms[newIndex].localRotation = Quaternion.identity;

			if (Physics.Raycast(poolTransforms[newIndex].position + Vector3.up, -poolTransforms[newIndex].up, out hit, 2, (int)LayerMasks.Ground))
			{
				poolTransforms[newIndex].position = hit.point;
			}

			poolTransforms[newIndex].Rotate(0, 230, 0);
			poolTransforms[newIndex].SetParent(poolTransforms[indiceOnPool].parent, true);

			action = UnityEngine.Random.Range(0,4);
			poolPedestrianObject[newIndex].BeginAnimation(
				(action == 0 ? PedestrianPoolObject.PedestrianPoolActions.Idle0 :
					(action == 1 ? PedestrianPoolObject.PedestrianPoolActions.Idle1 : 
						(action == 2? PedestrianPoolObject.PedestrianPoolActions.Idle2 :
							PedestrianPoolObject.PedestrianPoolActions.TalkAngry))));
		}

		newIndex = getFromPool();
		if(newIndex >= 0)
		{
			configurePedestrian(newIndex, indiceI, indiceJ);

			poolTransforms[newIndex].SetParent(poolTransforms[indiceOnPool], true);
			desloc.x = -1;
			desloc.y = 0;
			desloc.z = 0.8f;
			poolTransforms[newIndex].localPosition = desloc;
			poolTransforms[newIndex].localRotation = Quaternion.identity;
			poolTransforms[newIndex].Rotate(0, 130, 0);

			poolTransforms[newIndex].SetParent(poolTransforms[indiceOnPool].parent, true);

			if (Physics.Raycast(poolTransforms[newIndex].position + Vector3.up, -poolTransforms[newIndex].up, out hit, 2, (int)LayerMasks.Ground))
			{
				poolTransforms[newIndex].position = hit.point;
			}

			action = UnityEngine.Random.Range(0,4);
			poolPedestrianObject[newIndex].BeginAnimation(
				(action == 0 ? PedestrianPoolObject.PedestrianPoolActions.Idle1 :
					(action == 1 ? PedestrianPoolObject.PedestrianPoolActions.TalkAngry : 
						(action == 2? PedestrianPoolObject.PedestrianPoolActions.Idle0 :
							PedestrianPoolObject.PedestrianPoolActions.Idle2))));
		}
	}

	/// <summary>
	/// The companion is placed 1 unit ahead on the leader's local z and turned 180 degrees to face
	/// the leader. Unlike the trio, nobody here is snapped to the ground.
	/// </summary>
	public void animacao2PessoasConversando(int indiceOnPool, int indiceI, int indiceJ, PedestrianWaypointData data) {

		deslocRotation = Vector3.zero;
		deslocRotation.y = UnityEngine.Random.Range(0,360);
		configurePedestrian(indiceOnPool, indiceI, indiceJ);
		desloc.x = data.x;
		desloc.y = data.y;
		desloc.z = data.z - 0.5f;
		poolTransforms[indiceOnPool].position = desloc;
		poolTransforms[indiceOnPool].eulerAngles = deslocRotation;
		int action = UnityEngine.Random.Range(0,4);
		poolPedestrianObject[indiceOnPool].BeginAnimation(
			(action == 0 ? PedestrianPoolObject.PedestrianPoolActions.Idle0 :
				(action == 1 ? PedestrianPoolObject.PedestrianPoolActions.Idle1 : 
					(action == 2? PedestrianPoolObject.PedestrianPoolActions.TalkAngry :
						PedestrianPoolObject.PedestrianPoolActions.Idle2))));


		int newIndex = getFromPool();
		if(newIndex >= 0)
		{
			configurePedestrian(newIndex, indiceI, indiceJ);

			poolTransforms[newIndex].SetParent(poolTransforms[indiceOnPool], true);
			desloc.x = 0;
			desloc.y = 0;
			desloc.z = 1;
			poolTransforms[newIndex].localPosition = desloc;
			poolTransforms[newIndex].localRotation = Quaternion.identity;
			poolTransforms[newIndex].Rotate(0, 180, 0);

			poolTransforms[newIndex].SetParent(poolTransforms[indiceOnPool].parent, true);
			action = UnityEngine.Random.Range(0,4);
			poolPedestrianObject[newIndex].BeginAnimation(
				(action == 0 ? PedestrianPoolObject.PedestrianPoolActions.TalkAngry :
					(action == 1 ? PedestrianPoolObject.PedestrianPoolActions.Idle1 : 
						(action == 2? PedestrianPoolObject.PedestrianPoolActions.Idle2 :
							PedestrianPoolObject.PedestrianPoolActions.Idle0))));
		}
	}

	public void animacaoPessoaSozinha(int indiceOnPool, int indiceI, int indiceJ, PedestrianWaypointData data) {
		configurePedestrian(indiceOnPool, indiceI, indiceJ);
		desloc.x = data.x;
		desloc.y = data.y;
		desloc.z = data.z;

		deslocRotation = Vector3.zero;
		deslocRotation.y = UnityEngine.Random.Range(0,360);

		poolTransforms[indiceOnPool].position = desloc;
		poolTransforms[indiceOnPool].eulerAngles = deslocRotation;

		// With values 0 to 7, Idle0 comes from 0, 3 and 6 (3 in 8), Idle1 and LookingAroundAlone
		// from two values each, and TalkingCellphone only from 7.
		int action = UnityEngine.Random.Range(0,8);

		poolPedestrianObject[indiceOnPool].BeginAnimation(
			(action == 0 ? PedestrianPoolObject.PedestrianPoolActions.Idle0 :
				(action == 1 ? PedestrianPoolObject.PedestrianPoolActions.Idle1 : 
					(action == 2? PedestrianPoolObject.PedestrianPoolActions.LookingAroundAlone : 
						(action == 3? PedestrianPoolObject.PedestrianPoolActions.Idle0 : 
							(action == 4? PedestrianPoolObject.PedestrianPoolActions.Idle1 : 
								(action == 5? PedestrianPoolObject.PedestrianPoolActions.LookingAroundAlone : 
									(action == 6? PedestrianPoolObject.PedestrianPoolActions.Idle0 : PedestrianPoolObject.PedestrianPoolActions.TalkingCellphone))))))));
	}
	public void animacaoPessoaAndando(int indiceOnPool, int indiceI, int indiceJ, PedestrianWaypointData data, Vector3 targetWaypoint) {
		configurePedestrian(indiceOnPool, indiceI, indiceJ);
		desloc.x = data.x;
		desloc.y = data.y;
		desloc.z = data.z;

		deslocRotation = Vector3.zero;
		deslocRotation.y = UnityEngine.Random.Range(0,360);

		poolTransforms[indiceOnPool].position = desloc;
		poolTransforms[indiceOnPool].eulerAngles = deslocRotation;
		// The walk runs from the spawn waypoint to its next point; the random yaw set above is
		// only the starting facing.
		poolPedestrianObject[indiceOnPool].targetWalkBegin = new Vector3(data.x,data.y,data.z);
		poolPedestrianObject[indiceOnPool].targetWalkEnd = new Vector3(targetWaypoint.x,targetWaypoint.y,targetWaypoint.z);
		poolPedestrianObject[indiceOnPool].BeginAnimation(PedestrianPoolObject.PedestrianPoolActions.Walking);

	}

	public void configurePedestrian(int indiceOnPool, int indiceI, int indiceJ) {
		// Reseeds Unity's shared Random with a counter that grows on every spawn. Every later
		// Random call in the game, including the spawn rolls in Update, therefore follows from how
		// many pedestrians have been configured so far.
		UnityEngine.Random.InitState(ctdRandom++);
		poolGameObjects[indiceOnPool].SetActive(true);
		// Writing non-negative cell indices marks the slot as taken for getFromPool and ties it to
		// the cell that Update checks on release.
		poolPedestrianObject[indiceOnPool].i = indiceI;
		poolPedestrianObject[indiceOnPool].j = indiceJ;
		poolPedestrianObject[indiceOnPool].actionController.Renew();
	}

	/// <summary>
	/// Returns the lowest free slot, or -1 when every slot is in use.
	/// </summary>
	public int getFromPool()
	{
		for(int i = 0; i <  poolPedestrianObject.Length; i++)
		{
			if(poolPedestrianObject[i].i < 0 && poolPedestrianObject[i].j < 0)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Adds up the waypoint counts of the in-bounds cells in the 3x3 block around (i, j) and logs
	/// each neighbour coordinate it checks.
	/// </summary>
	public int getQuantidadeTotal(int i, int j)
	{
		int value = 0;
		for(int k = 0; k < sizeMascara; k++)
		{
			int i1 = i + mascara[k, 0];
			int j1 = j + mascara[k, 1];
			print(i1+" "+j1);
			if(i1 < sizeQuantidadeI && j1 < sizeQuantidadeJ && i1 >= 0 && j1 >= 0)
			{
				value += listData.ijQuantidade[i1, j1, 1];
			}
		}

		return value;
	}
}
