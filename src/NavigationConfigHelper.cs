/*
 * Holds references to a street collider prefab and to groups of buildings, trees and obstacles;
 * its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavigationConfigHelper : MonoBehaviour
{
    public GameObject StreetsColliderPrefab;
    public Transform[] Buildings;
    public Transform[] Trees;
    public Transform[] CityObstacles;
    [SerializeField][HideInInspector] private GameObject[] cubes;
    GameObject streetsCollider;

    void Start()
    {

    }

    void Update()
    {

    }
}
