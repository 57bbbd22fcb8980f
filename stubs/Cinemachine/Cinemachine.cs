// Stands in for Cinemachine's virtual camera, extensions and confiner; it is not Cinemachine.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public class SaveDuringPlayAttribute : Attribute { }

    public static class CinemachineCore
    {
        public enum Stage { Body }
    }

    public struct CameraState
    {
        public Vector3 RawPosition;
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour { }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform Follow;

        /// <summary>
        /// After LateUpdate: starts at the Follow target (z -10), lets each extension on this object
        /// adjust it at Stage.Body, and moves the camera there.
        /// </summary>
        internal void UpdateCamera()
        {
            var state = new CameraState { RawPosition = new Vector3(Follow.position.x, Follow.position.y, -10) };
            foreach (CinemachineExtension e in gameObject.components.OfType<CinemachineExtension>())
                e.PostPipelineStageCallback(this, CinemachineCore.Stage.Body, ref state, Time.deltaTime);
            transform.position = state.RawPosition;
        }
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        protected internal abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime);
    }

    /// <summary>Clamps the camera into the bounding box of the shape's points, cached until InvalidatePathCache.</summary>
    public class CinemachineConfiner : CinemachineExtension
    {
        public PolygonCollider2D m_BoundingShape2D;
        Vector2[] box;

        public void InvalidatePathCache() => box = null;

        protected internal override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            if (box == null)
            {
                Vector2[] points = m_BoundingShape2D.points.Select(p => (Vector2)m_BoundingShape2D.transform.position + p).ToArray();
                box = new[]
                {
                    new Vector2(points.Min(p => p.x), points.Min(p => p.y)),
                    new Vector2(points.Max(p => p.x), points.Max(p => p.y)),
                };
            }
            state.RawPosition.x = Math.Clamp(state.RawPosition.x, box[0].x, box[1].x);
            state.RawPosition.y = Math.Clamp(state.RawPosition.y, box[0].y, box[1].y);
        }
    }
}
