/*
 * Draws a wireframe 3D lattice of GL lines after a camera renders, in edit mode too, using a
 * material built lazily from the assigned shader. A fine pass in the sub color is drawn first,
 * then a coarse pass in the main color over it; both use the same loops with different step sizes.
 * Each pass draws horizontal layers of X and Z lines at heights from 0 to GridSizeY, then vertical
 * lines on the XZ lattice, centered on StartX and StartZ.
 */
using UnityEngine;

namespace ProjectRpg.MecanimEventEditor {
    [ExecuteInEditMode]
    public class GridOverlay : MonoBehaviour {
        public bool ShowMain = true;
        public bool ShowSub;
        public bool IsGridShow = true;

        public int GridSizeX;
        public int GridSizeY;
        public int GridSizeZ;
        public float SmallStep;
        public float LargeStep;
        public float StartX;
        public float StartY;
        public float StartZ;


        public Color m_mainColor = new Color(0.8f, 0.8f, 0.8f, 1f);
        public Color m_subColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        public Shader m_lineShader;

        private Material m_lineMaterial;
        private const float OffsetY = 0f;


        /// <summary>
        /// Creates the material once and reuses it on later frames; with no shader the field stays
        /// null.
        /// </summary>
        void CreateLineMaterial() {
            if (m_lineMaterial != null || m_lineShader == null) {
                return;
            }
            m_lineMaterial = new Material(m_lineShader);
        }

        void OnPostRender() {
            // Without a shader no material can exist, so drawing is skipped instead of calling
            // SetPass on null.
            if (m_lineShader == null) {
                return;
            }
            CreateLineMaterial();
            //Line 最好用同一个材质                        

            m_lineMaterial.SetPass(0);
            // All lines of both passes go into one GL.LINES batch, where each pair of Vertex3
            // calls is one segment; GL.Color applies to the vertices issued after it.
            GL.Begin(GL.LINES);

            if (ShowSub == true) {
                GL.Color(m_subColor);
                if (IsGridShow == true) {
                    // A zero or negative step would make the loops below never end, so it is
                    // forced to 1 and saved back to the field.
                    if (SmallStep <= 0f) {
                        SmallStep = 1f;
                    }

                    // With GridSizeX 10, GridSizeZ 4 and step 1, each layer gets 5 lines along X
                    // from StartX-5 to StartX+5, and 11 lines along Z.
                    for (float i = 0; i <= GridSizeY; i = i + SmallStep) {
                        for (float j = 0; j <= GridSizeZ; j = j + SmallStep) {
                            GL.Vertex3(StartX - GridSizeX * 0.5f, i, StartZ + j - GridSizeZ * 0.5f);
                            GL.Vertex3(StartX + GridSizeX * 0.5f, i, StartZ + j - GridSizeZ * 0.5f);
                        }
                        for (float j = 0; j <= GridSizeX; j = j + SmallStep) {
                            GL.Vertex3(StartX + j - GridSizeX * 0.5f, i, StartZ - GridSizeZ * 0.5f);
                            GL.Vertex3(StartX + j - GridSizeX * 0.5f, i, StartZ + GridSizeZ * 0.5f);
                        }
                    }

                    // Vertical lines run from StartY up to GridSizeY at each lattice point of the
                    // XZ plane.
                    for (float i = 0; i <= GridSizeZ; i = i + SmallStep) {
                        for (float p = 0; p <= GridSizeX; p = p + SmallStep) {
                            GL.Vertex3(StartX + p - GridSizeX * 0.5f, StartY, StartZ + i - GridSizeZ * 0.5f);
                            GL.Vertex3(StartX + p - GridSizeX * 0.5f, GridSizeY, StartZ + i - GridSizeZ * 0.5f);
                        }
                    }
                }
            }

            if (ShowMain == true) {
                GL.Color(m_mainColor);
                if (IsGridShow == true) {
                    if (LargeStep <= 0f) {
                        LargeStep = 1f;
                    }

                    //地面上的沿X方向  
                    for (float i = 0; i <= GridSizeY; i = i + LargeStep) {
                        for (float j = 0; j <= GridSizeZ; j = j + LargeStep) {
                            GL.Vertex3(StartX - GridSizeX * 0.5f, i, StartZ + j - GridSizeZ * 0.5f);
                            GL.Vertex3(StartX + GridSizeX * 0.5f, i, StartZ + j - GridSizeZ * 0.5f);
                        }
                        for (float j = 0; j <= GridSizeX; j = j + LargeStep) {
                            GL.Vertex3(StartX + j - GridSizeX * 0.5f, i, StartZ - GridSizeZ * 0.5f);
                            GL.Vertex3(StartX + j - GridSizeX * 0.5f, i, StartZ + GridSizeZ * 0.5f);
                        }
                    }

                    //地面上的沿Z方向 
                    for (float i = 0; i <= GridSizeZ; i = i + LargeStep) {
                        for (float p = 0; p <= GridSizeX; p = p + LargeStep) {
                            GL.Vertex3(StartX + p - GridSizeX * 0.5f, StartY, StartZ + i - GridSizeZ * 0.5f);
                            GL.Vertex3(StartX + p - GridSizeX * 0.5f, GridSizeY, StartZ + i - GridSizeZ * 0.5f);
                        }
                    }
                }
            }

            GL.End();
        }
    }
}
