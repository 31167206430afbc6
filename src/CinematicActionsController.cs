/*
 * Plays animation setups configured in the inspector on the sibling Animator. Each entry of
 * actions holds a list of typed parameters. DoAction picks the entry whose index equals the enum
 * value, resets the Animator and writes every parameter in that entry. The cached hash ids must be
 * filled in first by running RegisterParameterIds from the context menu, because DoAction reads
 * only id and never name.
 */
using System;
using UnityEngine;

public class CinematicActionsController : MonoBehaviour
{
    [Serializable]
    public struct AnimatorParam
    {
        public string name;
        public int id;
        public float fvalue;
        public int ivalue;
        public bool bvalue;
        /// <summary>
        /// Selects which of fvalue, ivalue or bvalue is applied; a Trigger uses none of them.
        /// </summary>
        public AnimatorParamType type;
    }

    public enum AnimatorParamType
    {
        Float,
        Trigger,
        Int,
        Bool
    }

    public enum CinematicActions
    {
        RelaxReading,
        Relax,
        Vault,
        Driving,
        DynamicEntry,
        Running,
        Idle,
        Sitting1,
        Sitting2,
        Walking,
        Fighting
    }

    [Serializable]
    public struct CinematicAction
    {
        public string label;
        public AnimatorParam[] parameters;
    }

    /// <summary>
    /// Indexed by the integer value of CinematicActions, so entry order must follow the enum; for
    /// example actions[2] is the Vault setup.
    /// </summary>
    public CinematicAction[] actions;
    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void DoAction(CinematicActions action)
    {
        int actionId = (int) action;
        // Resets the Animator's bindings and state first, so the parameters below start from
        // defaults rather than from the previous action.
        anim.Rebind();
        for (int i = 0; i < actions[actionId].parameters.Length; i++)
        {
            switch (actions[actionId].parameters[i].type)
            {
                case AnimatorParamType.Float:
                    anim.SetFloat(actions[actionId].parameters[i].id, actions[actionId].parameters[i].fvalue);
                    break;
                case AnimatorParamType.Trigger:
                    anim.SetTrigger(actions[actionId].parameters[i].id);
                    break;
                case AnimatorParamType.Int:
                    anim.SetInteger(actions[actionId].parameters[i].id, actions[actionId].parameters[i].ivalue);
                    break;
                case AnimatorParamType.Bool:
                    anim.SetBool(actions[actionId].parameters[i].id, actions[actionId].parameters[i].bvalue);
                    break;
                default:
                    break;
            }
        }
    }
    [ContextMenu("RegisterParameterIDs")]
    public void RegisterParameterIds()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            for (int j = 0; j < actions[i].parameters.Length; j++)
            {
                actions[i].parameters[j].id = Animator.StringToHash(actions[i].parameters[j].name);
            }
        }
    }
}
