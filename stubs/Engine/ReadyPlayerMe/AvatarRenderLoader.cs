// Stand-in for Ready Player Me Core's avatar render (portrait) loader (the render service is not available
// here): nothing is downloaded; a well-formed avatar link yields a blank texture one frame later, a malformed
// one reports OnFailed.
using System;
using UnityEngine;

namespace ReadyPlayerMe.Core
{
    public enum RenderCamera { Portrait, FullBody }

    public class AvatarRenderSettings
    {
        public RenderCamera Camera;
    }

    public class AvatarRenderLoader
    {
        const int RenderSize = 256;

        public Action<Texture2D> OnCompleted;
        public Action<FailureType, string> OnFailed;

        public void LoadRender(string url, AvatarRenderSettings settings)
        {
            string id = AvatarLinks.AvatarId(url);
            AvatarFrames.Later(() =>
            {
                if (id == null)
                {
                    OnFailed?.Invoke(FailureType.UrlProcessError, $"Invalid avatar URL or short code: {url}");
                    return;
                }
                var render = new Texture2D(RenderSize, RenderSize) { name = id + "_" + (settings?.Camera ?? RenderCamera.Portrait) };
                OnCompleted?.Invoke(render);
            });
        }
    }
}
