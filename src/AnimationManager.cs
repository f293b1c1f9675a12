/*
 * Keeps a scene-wide map from animation template names to coroutine factories and starts the right
 * one for an action. Animation components register in their Start, which relies on this object's
 * Awake having already set the instance and created the map. PlayAnimation then looks up the name
 * taken from the action's template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public static AnimationManager Instance
    {
        get { return _instance; }
    }
    private static AnimationManager _instance;

    private Dictionary<string, Func<AnimationDTO, IEnumerator>> _animationMap;

    private void Awake()
    {
        _instance = this;
        _animationMap = new Dictionary<string, Func<AnimationDTO, IEnumerator>>();
    }

    public static void RegisterAnimation(string templateName, Func<AnimationDTO, IEnumerator> animationMethod)
    {
        // Each name may be registered once; a second registration throws instead of replacing the
        // first.
        if (!_instance._animationMap.ContainsKey(templateName))
            _instance._animationMap.Add(templateName, animationMethod);
        else
            throw new System.Exception("Animation " + templateName + " already registered!");
    }

    public void PlayAnimation(AnimationDTO dto)
    {
        if (_animationMap.TryGetValue(dto.UnitBattleAction.Action.Template.AnimationTemplate, out var method))
        {
            // The coroutine runs on this manager, not on the unit's own object.
            StartCoroutine(method.Invoke(dto));
        }
        else
        {
            throw new System.Exception("Animation template '" + dto.UnitBattleAction.Action.Template.AnimationTemplate + "' not found!");
        }
    }
}
