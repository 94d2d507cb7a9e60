/*
 * Keeps a list of shapes together with a mode status, setting each added shape's Status to 1 and
 * resetting it to 0 when cleared. SetActive must run before AddShape, because adds are ignored
 * while the status is 0. ClearAll also empties the parent control's Grips when a parent was given.
 */
using System.Collections.Generic;

namespace ShapeEditing
{
    class ShapeSession
    {
        List<DrawShape.IShape> mShapes;
        /// <summary>
        /// 0 means no mode is set, SetActive makes it 1 or -1, and IsActive is true only for 1.
        /// </summary>
        int m_layer_status;
        DrawShape.ShapeControl form;
        public ShapeSession()
        {
            mShapes = new List<DrawShape.IShape>();
            m_layer_status = 0;
        }
        public ShapeSession(DrawShape.ShapeControl parent)
        {
            mShapes=new List<DrawShape.IShape>();
            m_layer_status = 0;
            form = parent;
        }
        public bool IsActive
        {
            get { return m_layer_status == 1; }
        }
        public DrawShape.IShape this[int index]
        {
            get
            {
                // Returns null on an empty list, but a non-empty list still throws for an
                // out-of-range index.
                if (mShapes == null) return null;
                if (mShapes.Count == 0) return null;
                return mShapes[index];
            }
            set { mShapes[index] = value; }
        }
        public int Count
        {
            get { return mShapes.Count; }
        }
        public void SetActive(bool selecting)
        {
            // Clearing first resets the earlier shapes' Status and the grips, so each mode change
            // starts from an empty list.
            ClearAll();
            m_layer_status = selecting ? 1 : -1;
        }
        public void AddShape(DrawShape.IShape shape)
        {
            // Shapes are dropped until SetActive runs; a status of -1 still accepts them.
            if (m_layer_status == 0) return;
            shape.Status = 1;
            mShapes.Add(shape);
        }
        public void ClearAll()
        {
            foreach (DrawShape.IShape item in mShapes) item.Status = 0;
            if (form != null) form.Grips.Clear();
            mShapes.Clear();
            m_layer_status = 0;
        }
    }
}
