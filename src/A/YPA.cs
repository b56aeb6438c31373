/*
 * Carries what one construct-menu entry needs to draw itself.
 */
using GameLogic;

namespace A {
	public sealed class YPA {
		public MPF I;
		public VPF Settings;
		public BaseConfigurationData.BuildingClientData Context;
		public OperationResult Result;
		public int Level;
		public bool ShowLevel;
        public bool IsLocked;

        public YPA(MPF building, VPF settings, BaseConfigurationData.BuildingClientData context, OperationResult result, int level, bool showLevel) {
			I = building;
			Settings = settings;
			Level = level;
			Context = context;
			Result = result;
			ShowLevel = showLevel;
		}

        /// <summary>
        /// EA makes a locked placeholder with no building, settings or client data. CPA.IKF stops
        /// after UpdateSpecialState for it, so those nulls are never read.
        /// </summary>
        public static YPA EA() {
			return new YPA(null, null, null, OperationResult.ItemUnavailable, 1, true) {
                IsLocked = true
			};
		}
	}
}
