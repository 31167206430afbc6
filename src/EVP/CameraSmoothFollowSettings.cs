/*
 * Serializable tuning values for a smooth-follow camera: distance, height and view height ratio,
 * damping for height and rotation, and optional velocity following with its own damping.
 */
using System;
using UnityEngine;

namespace EVP
{
    [Serializable]
    public class CameraSmoothFollowSettings
    {
        public float distance = 10f;
        public float height = 5f;
        public float viewHeightRatio = 0.5f;

        [Space(5)]
        public float heightDamping = 2f;
        public float rotationDamping = 3f;

        [Space(5)]
        public bool followVelocity = true;
        public float velocityDamping = 5f;
    }
}
