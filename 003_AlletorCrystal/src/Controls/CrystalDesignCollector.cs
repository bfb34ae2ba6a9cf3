/*
 * Fills the grid with placeholder items for design time. No files are read. CollectImages makes
 * thirty named items, lays out the grid, and gives each item a default thumbnail and full image
 * taken from this assembly's resources. The load methods only report whether those images are
 * already present.
 */
namespace Alletor.Crystal.Controls
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.ComponentModel;
    using Alletor.Crystal;
    using Alletor.Crystal.Tools;

    [ToolboxItem(false)]
    public class CrystalDesignCollector : CrystalCollector
    {
        // Fields
        private const int _designCount = 30;

        // Methods
        public override System.Drawing.Image LoadImage(string ImageFullPath)
        {
            // Path-based loading always yields no image.
            return null;
        }

        public override bool LoadImage(ref CrystalImageItem imageItem)
        {
            // Nothing is loaded. Success means CollectImages already assigned the full image.
            return (imageItem.FullImage != null);
        }

        public override bool LoadThumbnailImage(ref CrystalImageItem imageItem)
        {
            return (imageItem.ThumbnailImage != null);
        }

        public override bool CollectImages()
        {
            if (GridViewList == null)
            {
                return false;
            }

            if (_gridModel != null)
            {
                _gridModel = null;
            }

            _gridModel = new CrystalImageGridModel();
            _gridModel.View = GridViewList[0];

            List<CrystalImageItem> fileList = new List<CrystalImageItem>();

            // Makes items named "Crystal Image 0" to "Crystal Image 29". Every even index is
            // selected, so fifteen of them (0, 2, …, 28) start selected.
            for (int i = 0; i < _designCount; i++)
            {
                CrystalImageItem crystalImage = CreateCrystalImage();
                crystalImage.ImageName = "Crystal Image ";
                crystalImage.ImageName += i.ToString();
                if ((i % 2) == 0)
                {
                    crystalImage.Selected = true;
                }
                if (GridViewList != null)
                {
                    crystalImage.BorderColor = GridViewList[0].CellBorderColor;
                }
                fileList.Add(crystalImage);
            }

            _gridModel.AddList(fileList);
            _gridModel.CalculateVirtualGrid();
            
            // Images are assigned after CalculateVirtualGrid, and each thumbnail is built from
            // that item's ImageRect.
            foreach (CrystalImageItem item in _gridModel)
            {
                item.ThumbnailImage = CrystalTools.GetDefaultThumbnail(Assembly.GetAssembly(typeof(CrystalDesignCollector)), item.ImageRect);
                item.FullImage = CrystalTools.GetAssemblyDefaultImage(Assembly.GetAssembly(typeof(CrystalDesignCollector)));
            }

            if (GridViewList != null)
            {
                GridViewList[0].DrawGrid();
            }
            return true;
        }

        /// <summary>
        /// Group collection is not supported and always fails.
        /// </summary>
        public override bool CollectImages(CrystalGroupItem groupItem)
        {
            return false;
        }

        /// <summary>
        /// Does nothing, so the placeholder items stay until the model is replaced.
        /// </summary>
        public override void PurgeImages()
        {
        }

        public override bool CollectThumbnailImage(ref CrystalImageItem crystalImage, bool overwriteExisting)
        {
            return false;
        }
    }
}
