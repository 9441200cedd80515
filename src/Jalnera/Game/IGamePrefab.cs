/*
 * Game prefab that can send notices and exposes its GameObject, its camera Z, a ready notice name
 * and its played-data totals.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using UnityEngine;

namespace Jalnera.Game
{
    public interface IGamePrefab : INoticeSender
    {
        int ReadyNoticeName { get; }

        float CameraZ { get; }

        GameObject gameObject { get; }
        
        GamePlayedDataParam PlayedDataParam { get; }
    }
}
