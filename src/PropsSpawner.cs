using System.Collections.Generic;
using UnityEngine;
using System;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Class is responsible for spawning Props.
///  - Not all props are between grids, but every one has a grid id ( gridX, gridY). This grid is just to facilitate the spawning, activation and deactivation of the props.
///  - To facilitate the organization of all objects spawned we create a bin with all transformation data and grid id.
/// </summary>

public class PropsSpawner
{
	/// <summary>
	/// The width and depth of the grid in the original game are all 50 meters
	/// This is distance between every area.
	/// </summary>
	public const float gridWidth = 50;

	//Every grid in the first two index dimension will be loaded.
	private List<PropInfo>[,] propInfos;

	//The props that are currently active in the scene will be registered here.
	//It's possible to calculate their position in the grid by calculating this index - propInfos xoffset.
	private List<ObjectReference>[,] spawnedProps;

	//X index that converts the propInfo creation point to unity valid position ( all must start from 0 or above)
	//Will be subtracted when it's needed to convert to unity position
	//Will be added when it's needed to convert to propinfo grid position
	private int xoffset;

	//Z index that converts the propInfo creation point to unity valid position ( all must start from 0 or above)
	//Will be subtracted when it's needed to convert to unity position
	//Will be added when it's needed to convert to propinfo grid position
	private int zoffset;

	//Distance to start spawning and unspawning props from grid in the propInfos and spawnedProps
	//It's possible to calculate grid distance by camera draw distance
	private int gridDistanceToView;

	//defines the height of the pool, propInfos.GetLength(1)
	private int poolHeight;
	//defines the width of the pool, propInfos.GetLength(0)
	private int poolWidth;

	//We keep a pool of game objects that are no needed anymore to save preformance creating and destroying gameobjects.
	private Dictionary<string, List<ObjectReference>> availableProps;

	//Prefab of the objects(all having different meshes from the meshpool) that will be spawned and kept in the availableProps pool.
	private Dictionary<string, GameObject> objectsPrefabsToSpawn;

	//Grid index variables in the props info array named propInfos.
	private int currentX = int.MinValue;
	/// <summary>
	/// Both current indices start at int.MinValue so the first SpawnObjects call never matches a
	/// real grid cell and always runs.
	/// </summary>
	private int currentY = int.MinValue;
	private int currentXMin = int.MinValue;
	private int currentXMax = int.MinValue;
	private int currentYMin = int.MinValue;
	private int currentYMax = int.MaxValue;

	/// <summary>
	/// Constructer of props spawner.
	/// Loads configurations and populates the meshes pool and objects that can be reused.
	/// Spawns the initial props.
	/// </summary>
	/// <param name="cameraPosition">Initial draw position </param>
	/// <param name="cameraFar">Maximum camera Far distance set by the designer</param>
	public PropsSpawner (Vector3 cameraPosition, float cameraFar = 250)
	{
		// Must exist before LoadDataFile, which fills one empty pool list per prefab name as it
		// reads the data.
		availableProps = new Dictionary<string, List<ObjectReference>> ();

		//Load Proper Grid map from the game
		LoadDataFile ();

		//Calculate the distance from the point of view to start spawning or unspawning grid, in this case in grid values.
		gridDistanceToView = (int)(cameraFar / gridWidth);
		
		//propInfos width and depth are fixed.
		poolWidth = propInfos.GetLength (0);
		// Cells run from 0 to poolWidth-1 and 0 to poolHeight-1; every window bound below is
		// clamped to these.
		poolHeight = propInfos.GetLength (1);
		
		//Spawn Initial props
		LoadInitialProps (cameraPosition);
	}

	/// <summary>
	/// This method will check if the object is still in the same grid, if not, it will spawn objects within the distance from the original position
	/// in the axis that it changed, and will deactivate the out of range os that axis, pooling or removing that.
	/// </summary>
	/// <param name="referencePosition">Camera position in world position</param>
	public void SpawnObjects (Vector3 referencePosition)
	{
		// FloorToInt keeps negative positions in the correct cell: x = -10 gives floor(-0.2) = -1,
		// then the offset is added.
		int tempX = Mathf.FloorToInt (referencePosition.x / gridWidth) + xoffset;
		int tempY = Mathf.FloorToInt (referencePosition.z / gridWidth) + zoffset;
		
		//Still Inside the same position, do nothing
		if (tempX == currentX && tempY == currentY) {
			return;
		}
		
		// With the default cameraFar of 250 the view distance is 5 cells, so at most an 11 x 11
		// window of cells is live.
		int tempNextXmin = Mathf.Clamp (tempX - gridDistanceToView, 0, poolWidth - 1);
		int tempNextXmax = Mathf.Clamp (tempX + gridDistanceToView, 0, poolWidth - 1);
		int tempNextYmin = Mathf.Clamp (tempY - gridDistanceToView, 0, poolHeight - 1);
		int tempNextYmax = Mathf.Clamp (tempY + gridDistanceToView, 0, poolHeight - 1);
		
		//UnSpawn/Deactivate exceded width
		if (tempX > currentX) {
			// Uses the old window bounds, which still describe exactly what is spawned right now.
			for (int x = currentXMin; x < tempNextXmin; x++) {
				for (int y = currentYMin; y <= currentYMax; y++) {
					// Walks backwards so RemoveAt does not shift the entries still to be visited.
					for (int i = spawnedProps [x, y].Count - 1; i > -1; i--) {
						spawnedProps [x, y] [i].gameObject.SetActive (false);
						availableProps [spawnedProps [x, y] [i].prefabName].Add (spawnedProps [x, y] [i]);
						spawnedProps [x, y].RemoveAt (i);
					}
				}
			}
		} else if (tempX < currentX) {
			for (int x = currentXMax; x > tempNextXmax; x--) {
				for (int y = currentYMin; y <= currentYMax; y++) {
					for (int i = spawnedProps [x, y].Count - 1; i > -1; i--) {
						spawnedProps [x, y] [i].gameObject.SetActive (false);
						availableProps [spawnedProps [x, y] [i].prefabName].Add (spawnedProps [x, y] [i]);
						spawnedProps [x, y].RemoveAt (i);
					}
				}
			}
		}
		
		//UnSpawn/Deactivate exceded depth
		if (tempY > currentY) {
			for (int y = currentYMin; y < tempNextYmin; y++) {
				for (int x = currentXMin; x <= currentXMax; x++) {
					for (int i = spawnedProps [x, y].Count - 1; i > -1; i--) {
						spawnedProps [x, y] [i].gameObject.SetActive (false);
						availableProps [spawnedProps [x, y] [i].prefabName].Add (spawnedProps [x, y] [i]);
						spawnedProps [x, y].RemoveAt (i);
					}
				}
			}
		} else if (tempY < currentY) {
			for (int y = currentYMax; y > tempNextYmax; y--) {
				for (int x = currentXMin; x <= currentXMax; x++) {
					for (int i = spawnedProps [x, y].Count - 1; i > -1; i--) {
						spawnedProps [x, y] [i].gameObject.SetActive (false);
						availableProps [spawnedProps [x, y] [i].prefabName].Add (spawnedProps [x, y] [i]);
						spawnedProps [x, y].RemoveAt (i);
					}
				}
			}
		}
		
		//Spawn props x axis
		if (tempX > currentX) {
			// Only the new columns beyond the old edge are filled, across the full new row range.
			for (int x = currentXMax + 1; x <= tempNextXmax; x++) {
				for (int y = tempNextYmin; y <= tempNextYmax; y++) {
					// A cell that already holds objects is skipped, so props are never doubled
					// after a diagonal move that overlaps both axis passes.
					if (spawnedProps [x, y].Count > 0) {
						continue;
					}
					
					
					for (int i = 0, max = propInfos [x, y].Count; i < max; i++) {
						// Reuses a pooled object of the same prefab when one exists; otherwise a
						// new one is instantiated.
						if (availableProps [propInfos [x, y] [i].prefabName].Count > 0) {
							availableProps [propInfos [x, y] [i].prefabName] [0].ActivateOnInfo (propInfos [x, y] [i]);
							spawnedProps [x, y].Add (availableProps [propInfos [x, y] [i].prefabName] [0]);
							availableProps [propInfos [x, y] [i].prefabName].RemoveAt (0);
						}	else {
							ObjectReference objectReference = new ObjectReference (UnityEngine.Object.Instantiate (objectsPrefabsToSpawn [propInfos [x, y] [i].prefabName]), propInfos [x, y] [i].prefabName);
							spawnedProps [x, y].Add (objectReference);
							objectReference.ActivateOnInfo (propInfos [x, y] [i]);
						}
					}
				}
			}
		}else if (tempX < currentX) {
			for (int x = currentXMin - 1; x >= tempNextXmin; x--) {
				for (int y = tempNextYmin; y <= tempNextYmax; y++) {
					if (spawnedProps [x, y].Count > 0) {
						continue;
					}
					
					
					for (int i = 0, max = propInfos [x, y].Count; i < max; i++) {
						if (availableProps [propInfos [x, y] [i].prefabName].Count > 0) {
							availableProps [propInfos [x, y] [i].prefabName] [0].ActivateOnInfo (propInfos [x, y] [i]);
							spawnedProps [x, y].Add (availableProps [propInfos [x, y] [i].prefabName] [0]);
							availableProps [propInfos [x, y] [i].prefabName].RemoveAt (0);
						} else {
							ObjectReference objectReference = new ObjectReference (UnityEngine.Object.Instantiate (objectsPrefabsToSpawn [propInfos [x, y] [i].prefabName]), propInfos [x, y] [i].prefabName);
							spawnedProps [x, y].Add (objectReference);
							objectReference.ActivateOnInfo (propInfos [x, y] [i]);
						}
					}
				}
			}
		} //nothing to do when tempX == currentX
		
		//Spawn props y axis
		if (tempY > currentY) {
			for (int y = currentYMax + 1; y <= tempNextYmax; y++) {
				for (int x = tempNextXmin; x <= tempNextXmax; x++) {
					if (spawnedProps [x, y].Count > 0) {
						continue;
					}
					
					for (int i = 0, max = propInfos [x, y].Count; i < max; i++) {
						if (availableProps [propInfos [x, y] [i].prefabName].Count > 0) {
							availableProps [propInfos [x, y] [i].prefabName] [0].ActivateOnInfo (propInfos [x, y] [i]);
							spawnedProps [x, y].Add (availableProps [propInfos [x, y] [i].prefabName] [0]);
							availableProps [propInfos [x, y] [i].prefabName].RemoveAt (0);
						} else {
							ObjectReference objectReference = new ObjectReference (UnityEngine.Object.Instantiate (objectsPrefabsToSpawn [propInfos [x, y] [i].prefabName]), propInfos [x, y] [i].prefabName);
							spawnedProps [x, y].Add (objectReference);
							objectReference.ActivateOnInfo (propInfos [x, y] [i]);
						}
					}
				}
			}
		} else if (tempY < currentY) {
			for (int y = currentYMin - 1; y >= tempNextYmin; y--) {
				for (int x = tempNextXmin; x <= tempNextXmax; x++) {
					if (spawnedProps [x, y].Count > 0) {
						continue;
					}
					
					for (int i = 0, max = propInfos [x, y].Count; i < max; i++) {
						if (availableProps [propInfos [x, y] [i].prefabName].Count > 0) {
							availableProps [propInfos [x, y] [i].prefabName] [0].ActivateOnInfo (propInfos [x, y] [i]);
							spawnedProps [x, y].Add (availableProps [propInfos [x, y] [i].prefabName] [0]);
							availableProps [propInfos [x, y] [i].prefabName].RemoveAt (0);
						} else {
							ObjectReference objectReference = new ObjectReference (UnityEngine.Object.Instantiate (objectsPrefabsToSpawn [propInfos [x, y] [i].prefabName]), propInfos [x, y] [i].prefabName);
							spawnedProps [x, y].Add (objectReference);
							objectReference.ActivateOnInfo (propInfos [x, y] [i]);
						}
					}
				}
			}
		} //nothing to do when tempY == currentY

		// The window and the current cell are saved only after both release and spawn have run,
		// because both steps read the old bounds.
		currentXMax = tempNextXmax;
		currentXMin = tempNextXmin;
		
		currentYMax = tempNextYmax;
		currentYMin = tempNextYmin;

		currentX = tempX;
		currentY = tempY;
	}

	/// <summary>
	/// Load the all propinfos from the bin file and put on the respectively index in the propinfos list matrix.
	/// </summary>
	private void LoadDataFile ()
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter ();
		// The prop data is a BinaryFormatter stream of PropInfo[], so the PropInfo field layout
		// must match the tool that wrote the file.
		byte[] data = Resources.Load<TextAsset> ("propsdata").bytes;
		
		PropInfo[] tempPropInfoArray = (PropInfo[])binaryFormatter.Deserialize (new MemoryStream (data));
		
		Resources.UnloadUnusedAssets ();
		
		//grid dimensions calculation
		int xmin = System.Int32.MaxValue;
		int xmax = System.Int32.MinValue;
		int zmin = System.Int32.MaxValue;
		int zmax = System.Int32.MinValue;
		
		for (int i = 0; i < tempPropInfoArray.Length; i++) {
			if (tempPropInfoArray [i].gridX < xmin) {
				xmin = tempPropInfoArray [i].gridX;
			}
			
			if (tempPropInfoArray [i].gridX > xmax) {
				xmax = tempPropInfoArray [i].gridX;
			}
			
			if (tempPropInfoArray [i].gridY < zmin) {
				zmin = tempPropInfoArray [i].gridY;
			}
			
			if (tempPropInfoArray [i].gridY > zmax) {
				zmax = tempPropInfoArray [i].gridY;
			}
		}
		
		//the offset shifts all grid positions so the smallest one becomes zero
		if (xmin != 0) {
			xoffset = -xmin;
			for (int i = 0; i < tempPropInfoArray.Length; i++) {
				tempPropInfoArray [i].gridX += xoffset;
			}
		}
		
		if (zmin != 0) {
			zoffset = -zmin;
			for (int i = 0; i < tempPropInfoArray.Length; i++) {
				tempPropInfoArray [i].gridY += zoffset;
			}
		}
		
		// Example: gridX from -3 to 4 gives offset 3 and width 8, covering indices 0 to 7.
		propInfos = new List<PropInfo>[xmax - xmin + 1, zmax - zmin + 1];
		
		spawnedProps = new List<ObjectReference>[propInfos.GetLength (0), propInfos.GetLength (1)];
		
		//create empty instance of list per grid	
		for (int x = 0; x < propInfos.GetLength (0); x++) {
			for (int y = 0; y < propInfos.GetLength (1); y++) {
				propInfos [x, y] = new List<PropInfo> ();
				spawnedProps [x, y] = new List<ObjectReference> ();
			}
		}
		
		objectsPrefabsToSpawn = new Dictionary<string, GameObject> ();
		
		for (int i = 0; i < tempPropInfoArray.Length; i++) {
			propInfos [tempPropInfoArray [i].gridX, tempPropInfoArray [i].gridY].Add (tempPropInfoArray [i]);
			
			// Each distinct prefab name loads its prefab once and gets one pool list.
			if (!availableProps.ContainsKey (tempPropInfoArray [i].prefabName)) {
				availableProps.Add (tempPropInfoArray [i].prefabName, new List<ObjectReference> ());
				
				objectsPrefabsToSpawn.Add (tempPropInfoArray [i].prefabName, Resources.Load<GameObject> ("Props/" + tempPropInfoArray [i].prefabName));
				
				// A missing prefab is only logged; spawning that name later instantiates a null
				// reference.
				if (objectsPrefabsToSpawn [tempPropInfoArray [i].prefabName] == null) {
					Debug.LogError ("Props/" + tempPropInfoArray [i].prefabName);
				}
			}
		}

		// Thinning runs before anything is spawned, so dropped props are never created. Very low
		// keeps one in ten props, low keeps one in two, and medium drops one in four.
		if (QualitySettings.GetQualityLevel () == 0) {
			//Very Low
			int propsRemoved = 0;
			for (int x = 0; x < propInfos.GetLength (0); x++) {
				for (int y = 0; y < propInfos.GetLength (1); y++) {
					for (int i = propInfos[x, y].Count - 1; i > -1; i--) {
						// The counter runs across every cell, not per cell, so the pattern
						// continues from one cell into the next.
						if (propsRemoved % 10 != 0) {
							propInfos [x, y].RemoveAt (i);
						}
						propsRemoved ++;
					}
				}
			}
		} else if (QualitySettings.GetQualityLevel () < 2) {
			//Low
			int propsRemoved = 0;
			for (int x = 0; x < propInfos.GetLength (0); x++) {
				for (int y = 0; y < propInfos.GetLength (1); y++) {
					for (int i = propInfos[x, y].Count - 1; i > -1; i--) {
						if (propsRemoved % 2 != 0) {
							propInfos [x, y].RemoveAt (i);
						}
						propsRemoved ++;
					}
				}
			}
		} else if (QualitySettings.GetQualityLevel () < 4) {
			//Medium
			int propsRemoved = 0;
			for (int x = 0; x < propInfos.GetLength (0); x++) {
				for (int y = 0; y < propInfos.GetLength (1); y++) {
					for (int i = propInfos[x, y].Count - 1; i > -1; i--) {
						if (propsRemoved % 4 == 0) {
							propInfos [x, y].RemoveAt (i);
						}
						propsRemoved ++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads all props around the reference position that will be rendered by camera
	/// Some props are Instantiated and some are reused from the Object pool
	/// Also grid index variables are set
	/// </summary>
	///<param name="cameraPosition">Initial camera position</param>
	void LoadInitialProps (Vector3 cameraPosition)
	{
		// Same cell and window calculation as SpawnObjects; the current state is set here so the
		// first move releases and spawns relative to this window.
		int tempX = Mathf.FloorToInt (cameraPosition.x / gridWidth) + xoffset;
		int tempY = Mathf.FloorToInt (cameraPosition.z / gridWidth) + zoffset;
		
		int tempNextXmin = Mathf.Clamp (tempX - gridDistanceToView, 0, poolWidth - 1);
		int tempNextXmax = Mathf.Clamp (tempX + gridDistanceToView, 0, poolWidth - 1);
		int tempNextYmin = Mathf.Clamp (tempY - gridDistanceToView, 0, poolHeight - 1);
		int tempNextYmax = Mathf.Clamp (tempY + gridDistanceToView, 0, poolHeight - 1);
		
		currentXMax = tempNextXmax;
		currentXMin = tempNextXmin;
		
		currentYMax = tempNextYmax;
		currentYMin = tempNextYmin;

		currentX = tempX;
		currentY = tempY;
		
		//Spawn All
		for (int x = tempNextXmin; x <= tempNextXmax; x++) {
			for (int y = tempNextYmin; y <= tempNextYmax; y++) {
				for (int i = 0, max = propInfos [x, y].Count; i < max; i++) {
					if (availableProps [propInfos [x, y] [i].prefabName].Count > 0) {
						availableProps [propInfos [x, y] [i].prefabName] [0].ActivateOnInfo (propInfos [x, y] [i]);
						spawnedProps [x, y].Add (availableProps [propInfos [x, y] [i].prefabName] [0]);
						availableProps [propInfos [x, y] [i].prefabName].RemoveAt (0);
					}else {
						ObjectReference objectReference = new ObjectReference (UnityEngine.Object.Instantiate (objectsPrefabsToSpawn [propInfos [x, y] [i].prefabName]), propInfos [x, y] [i].prefabName);
						spawnedProps [x, y].Add (objectReference);
						objectReference.ActivateOnInfo (propInfos [x, y] [i]);
					}
				}
			}
		}
	}
}

/// <summary>
/// Prop info that is wrote in the binary file. This structure should be replicated to any bin file reader.
/// </summary>
[Serializable]
public class PropInfo
{
	/// <summary>
	/// Serialized field layout; renaming, reordering or retyping fields breaks deserialization of
	/// the existing data file.
	/// </summary>
	public float positionX;

	public float positionY;

	public float positionZ;

	public float rotationX;

	public float rotationY;

	public float rotationZ;

	public float rotationW;
	
	public float localScaleX;

	public float localScaleY;

	public float localScaleZ;

	/// <summary>
	/// Stored grid index; LoadDataFile shifts it by the offsets in memory only.
	/// </summary>
	public int gridX;

	public int gridY;

	public string prefabName;
}

/// <summary>
/// Class that stores references of the object spawned and some variables tobe reused in the object pooling.
/// </summary>
public class ObjectReference
{
	public GameObject gameObject;
	public string prefabName;
	public Transform objectTransform;
	public Rigidbody objectRigidBody;
	private GTA2Props props;
	
	/// <summary>
	/// we need to save not only gamobject references, but some componets for ease beyond
	/// </summary>
	/// @param objectToReference object to be referenced
	/// @param prefabName name of the prefab
	public ObjectReference (GameObject objectToReference, string prefabName)
	{
		this.gameObject = objectToReference;
		this.prefabName = prefabName;
		this.objectTransform = gameObject.transform;
		this.objectRigidBody = gameObject.GetComponent<Rigidbody> ();
		this.props = gameObject.GetComponent<GTA2Props> ();
		
		if (props != null) {
			props.Initialize ();
		}
	}

	/// <summary>
	/// Puts the object reference transform, rigidbody and properscheck on position activate it.
	/// </summary>
	/// @param info Info that comes from the props to reset the object transfrom - in this case only position, rotation and localscale is enough.
	public void ActivateOnInfo (PropInfo info)
	{
		// The rotation is written as raw quaternion components, so the data file must hold a
		// normalized quaternion.
		Vector3 tempPosition = objectTransform.position;
		tempPosition.x = info.positionX;
		tempPosition.y = info.positionY;
		tempPosition.z = info.positionZ;

		objectTransform.position = tempPosition;
		
		Quaternion tempRot = objectTransform.rotation;
		tempRot.x = info.rotationX;
		tempRot.y = info.rotationY;
		tempRot.z = info.rotationZ;
		tempRot.w = info.rotationW;
		
		objectTransform.rotation = tempRot;
		
		Vector3 tempScale = objectTransform.localScale;
		tempScale.x = info.localScaleX;
		tempScale.y = info.localScaleY;
		tempScale.z = info.localScaleZ;

		objectTransform.localScale = tempScale;
		
		if (objectRigidBody != null) {
			// A pooled object must not keep velocity from its last use when it is placed again.
			objectRigidBody.velocity = Vector3.zero;
		}
		
		if (props != null) {
			props.ResetPosition ();
		}

		// Activated last, after the transform is set, so the object never shows up at its old
		// position.
		gameObject.SetActive (true);
	}
}
