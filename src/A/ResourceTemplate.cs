/*
 * Loads a Transform from Resources at the given path on first access and caches it; while the
 * cached value is still null, each access tries the load again.
 */
using UnityEngine;

namespace A
{
    public sealed class ResourceTemplate
    {
        readonly string mPath;
        Transform mTemplate;

        public ResourceTemplate(string path)
        {
            mPath = path;
        }

        public Transform Template
        {
            get
            {
                if (mTemplate == null)
                    mTemplate = Resources.Load<Transform>(mPath);
                return mTemplate;
            }
        }
    }
}
