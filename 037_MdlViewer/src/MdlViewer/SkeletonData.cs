/*
 * Holds a joint hierarchy read from a text file and keeps, for each joint, a local pose, a world
 * matrix and a skinning matrix. Load parses the joints and links each one into its parent's child
 * list. It then computes world matrices with UpdateMatrices, stores them with their inverses as
 * the bind pose, and fills the skinning matrices. A new pose can come from changed local rotations
 * and translations run through UpdateMatrices, which UpdateSkinningMatrices must then follow. It
 * can also come from world positions given to FromPoints, which rebuilds each joint's orientation
 * from where its neighbours moved and refreshes the skinning matrices itself.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Home.Model.Load;
using System.IO;

namespace MdlViewer
{
    public class SkeletonData
    {
        /// <summary>
        /// The bind fields keep the pose read from the file, and rotation and translation are the
        /// current local pose relative to the parent. matrix is the world transform, with
        /// translation in Row3. parent and children are indexes into m_joints, and a parent of
        /// uint.MaxValue marks a root.
        /// </summary>
        public class Joint
        {
            public uint                 name;
            public uint                 parent;
            public Quaternion           bindRotation;
            public Vector3              bindTranslation;
            public Quaternion           rotation;
            public Vector3              translation;
            public Matrix4              bindMatrix;
            public Matrix4              inverseBindMatrix;

            public Matrix4              matrix;
            public Matrix4              skinningMatrix;

            public List<uint>           children;
        }

        public List<Joint>              m_joints;

        public static SkeletonData Load( string filename )
        {
            using( StreamReader r = new StreamReader( filename ) )
            {
                SkeletonData skel = new SkeletonData();
                skel.m_joints = new List<Joint>();

                string curLine;
                while( ( curLine = r.ReadLine() ) != null )
                {
                    List<string> lineStrings;
                    ExtractStrings( curLine, out lineStrings );

                    // Only lines that split into exactly nine tokens become joints: a hex name, a
                    // parent index, the quaternion x y z w, then the bind translation x y z. Other
                    // lines are skipped, so joint indexes count accepted lines only.
                    if( lineStrings.Count == 9 )
                    {
                        Joint newJoint = new Joint();
                        newJoint.children = new List<uint>();

                        LoadUtils.ParseHexUInt( lineStrings[0], out newJoint.name );
                        LoadUtils.ParseUInt( lineStrings[1], out newJoint.parent );

                        float rotX = 0.0f;
                        float rotY = 0.0f; 
                        float rotZ = 0.0f;
                        float rotW = 0.0f;

                        LoadUtils.ParseFloat( lineStrings[2], out rotX );
                        LoadUtils.ParseFloat( lineStrings[3], out rotY );
                        LoadUtils.ParseFloat( lineStrings[4], out rotZ );
                        LoadUtils.ParseFloat( lineStrings[5], out rotW );

                        LoadUtils.ParseFloat( lineStrings[6], out newJoint.bindTranslation.X );
                        LoadUtils.ParseFloat( lineStrings[7], out newJoint.bindTranslation.Y );
                        LoadUtils.ParseFloat( lineStrings[8], out newJoint.bindTranslation.Z );

                        Quaternion bindRot = new Quaternion( rotX, rotY, rotZ, rotW );
                        newJoint.bindRotation = bindRot;
                        newJoint.rotation = bindRot;

                        newJoint.translation = newJoint.bindTranslation;

                        skel.m_joints.Add( newJoint );
                    }
                }

                // Starts at 1 because joint 0 is taken as having no parent to register with, and
                // every later joint's parent index must lie inside the list.
                for( int i = 1; i < skel.m_joints.Count; ++i )
                {
                    Joint parent = skel.m_joints[(int)(skel.m_joints[i].parent)];
                    parent.children.Add( (uint)i );
                }

                // Here the current pose still equals the bind pose, so these world matrices become
                // bindMatrix, and each skinning matrix comes out as a matrix times its own
                // inverse, about the identity.
                skel.UpdateMatrices();

                for( int i = 0; i < skel.m_joints.Count; ++i )
                {
                    skel.m_joints[i].bindMatrix = skel.m_joints[i].matrix;
                    skel.m_joints[i].inverseBindMatrix = Matrix4.Invert( skel.m_joints[i].matrix );
                }

                skel.UpdateSkinningMatrices();

                return skel;
            }
        }

        public void UpdateMatrices()
        {
            // This is a single forward pass in which a joint reads its parent's matrix as already
            // updated. Every parent must therefore come before its children in m_joints, or the
            // child uses a stale parent matrix.
            for( int i = 0; i < m_joints.Count; ++i )
            {
                uint parent = m_joints[i].parent;
                if( parent != uint.MaxValue )
                {
                    // OpenTK multiplies row vectors, so local times parent-world takes a point
                    // from the joint's space to world space.
                    m_joints[i].matrix = Matrix4.Mult( CalcJointMatrix( i ), m_joints[(int)parent].matrix );
                }
                else
                {
                    m_joints[i].matrix = CalcJointMatrix( i );
                }
            }   
        }

        public void UpdateSkinningMatrices()
        {
            for( int i = 0; i < m_joints.Count; ++i )
            {
                // Maps a vertex from the bind pose to the current pose: it first undoes the bind
                // world transform, then applies the current one.
                m_joints[i].skinningMatrix = Matrix4.Mult( m_joints[i].inverseBindMatrix, m_joints[i].matrix );
            }   
        }

        public Matrix4 CalcJointMatrix( int idx )
        {
            Vector3 axis;
            float angle;

            m_joints[idx].rotation.ToAxisAngle( out axis, out angle );
            
            // An identity rotation gives a zero axis; any unit axis with angle zero yields the
            // same identity rotation, so UnitX stands in.
            if( axis.Length == 0.0f )
                axis = Vector3.UnitX;
            
            Matrix4 result;
            Matrix4.CreateFromAxisAngle( axis, angle, out result );
            // OpenTK's row-vector matrices keep translation in the bottom row, so the local
            // translation goes there.
            result.Row3 = new Vector4( m_joints[idx].translation.X, 
                                        m_joints[idx].translation.Y, 
                                        m_joints[idx].translation.Z, 
                                        1 );

            return result;
        }

        public void SimpleAnim()
        {
        }

        /// <summary>
        /// points must hold at least one entry per joint, in joint order. Each point becomes that
        /// joint's world position, and the rotation rows are rebuilt from the positions of its
        /// neighbours.
        /// </summary>
        public void FromPoints( Vector3[] points )
        {
            for( int i = 0; i < m_joints.Count; ++i )
            {
                // All positions are written before any axes are searched, because the search reads
                // the neighbours' new positions.
                m_joints[i].matrix.Row3 = new Vector4( points[i].X, points[i].Y, points[i].Z, 1.0f );
            }

            for( int i = 0; i < m_joints.Count; ++i )
            {
                Vector3 xaxis = new Vector3( 0, 0, 0 );
                Vector3 yaxis = new Vector3( 0, 0, 0 );
                Vector3 zaxis = new Vector3( 0, 0, 0 );

                Joint thisJ = m_joints[i];
                Joint curJ = thisJ;

                List<Joint> queue = new List<Joint>();
                int depth = 0;

                queue.Add( thisJ );

                // try moving up first, finding the parent axes

                while( ( CountEstablishedAxes( ref xaxis, ref yaxis, ref zaxis ) < 2 ) && 
                       ( curJ != null || queue.Count > 0 ) )
                {
                    // Each pass moves one step up the parent chain and one generation down the
                    // subtree, adding both sets of neighbours. It stops once two axes are
                    // established, or when there are no more parents or children to visit.
                    if( curJ != null )
                    {
                        if( curJ.parent != uint.MaxValue )
                        {
                            curJ = m_joints[(int)(curJ.parent)];
                            SumNeighbourAxes( thisJ, curJ, ref xaxis, ref yaxis, ref zaxis );
                        }
                        else
                        {
                            curJ = null;
                        }
                    }

                    // add the next children to the queue

                    int newChildBeginIdx = queue.Count;

                    // Replaces the queue with the children of its current entries. On the first
                    // pass this swaps the joint for its direct children, so the joint never adds
                    // to its own axes.
                    for( int j = 0; j < newChildBeginIdx; ++j )
                    {
                        Joint q = queue[j];
                        for( int childI = 0; childI < q.children.Count; ++childI )
                        {
                            queue.Add( m_joints[(int)(q.children[childI])] );
                        }
                    }

                    queue.RemoveRange( 0, newChildBeginIdx );

                    // when we're done adding, sum the axes

                    for( int j = 0; j < queue.Count; ++j )
                    {
                        SumNeighbourAxes( thisJ, queue[j], ref xaxis, ref yaxis, ref zaxis );
                    }

                    depth++;
                }

                // build a matrix with these axes

                BuildRotation( ref thisJ.matrix, xaxis, yaxis, zaxis );
            }

            // Only rows 0 to 2 were rewritten and the translation rows are kept as given, so the
            // skinning matrices are refreshed from the new world matrices.
            UpdateSkinningMatrices();
        }

        private int CountEstablishedAxes( ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis )
        {
            // One neighbour adds at most length 1 to an axis, so passing the threshold takes at
            // least two neighbours pulling the same way. For example, one neighbour lying exactly
            // along the bind x axis gives xaxis length 1, which is not yet counted, and a second
            // one gives 2.
            float kMagnitude = 1.0f;
            // Counts axes with length above 1, which means well-established axes, not zero ones.
            return ( ( xaxis.Length > kMagnitude ) ? 1 : 0 ) + 
                   ( ( yaxis.Length > kMagnitude ) ? 1 : 0 ) +
                   ( ( zaxis.Length > kMagnitude ) ? 1 : 0 );
        }

        public void RenderSelf()
        {
            if( m_joints == null )
                return;

            GL.Color4( 1, 1, 1, 1 );
            GL.Begin( BeginMode.Lines );
            for( uint i = 0; i < m_joints.Count; ++i )
            {
                // Each joint is drawn as three segments from its world origin along rows 0, 1 and
                // 2, scaled by 0.1 and coloured red, green and blue.
                Vector3 origin = new Vector3( m_joints[(int)i].matrix.Row3 );

                GL.Color4( 1.0f, 0.0f, 0.0f, 1.0f );
                GL.Vertex3( origin );
                GL.Vertex3( origin + new Vector3( m_joints[(int)i].matrix.Row0 ) * 0.1f );

                GL.Color4( 0.0f, 1.0f, 0.0f, 1.0f );
                GL.Vertex3( origin );
                GL.Vertex3( origin + new Vector3( m_joints[(int)i].matrix.Row1 ) * 0.1f );

                GL.Color4( 0.0f, 0.0f, 1.0f, 1.0f );
                GL.Vertex3( origin );
                GL.Vertex3( origin + new Vector3( m_joints[(int)i].matrix.Row2 ) * 0.1f );
            }
            GL.End();
        }

        private static void SumNeighbourAxes( SkeletonData.Joint thisJ, SkeletonData.Joint neighbourJ, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis )
        {
            // bindDir is the neighbour's direction from this joint in the bind pose, and curDir is
            // its direction now.
            Vector3 bindDir = Vector3.Normalize( new Vector3( neighbourJ.bindMatrix.Row3 - thisJ.bindMatrix.Row3 ) );
            Vector3 curDir = Vector3.Normalize( new Vector3( neighbourJ.matrix.Row3 - thisJ.matrix.Row3 ) );

            // Each axis gains the current direction, weighted by how far the bind direction lay
            // along that bind axis. A neighbour that sat on the bind +Y side pulls yaxis toward
            // where it is now. One on the -Y side has a dot product of -1, so it adds -curDir,
            // which also points yaxis toward the new +Y.
            xaxis += curDir * Vector3.Dot( bindDir, new Vector3(thisJ.bindMatrix.Row0) );
            yaxis += curDir * Vector3.Dot( bindDir, new Vector3( thisJ.bindMatrix.Row1 ) );
            zaxis += curDir * Vector3.Dot( bindDir, new Vector3( thisJ.bindMatrix.Row2 ) );
        }

        private static void BuildRotation( ref Matrix4 m, Vector3 xaxis, Vector3 yaxis, Vector3 zaxis )
        {
            // take the closest axis to the two longest, and recompute it

            Vector3[] axes = new Vector3[] { xaxis, yaxis, zaxis };

            // Because of the else, an axis that becomes the new shortest is not tested as the
            // longest. If all three lengths are equal, both indexes stay 0, so longest is moved to
            // the next index.
            int shortest = 0;
            int longest = 0;

            for( int i = 1; i < axes.Length; ++i )
            {
                if( axes[i].Length < axes[shortest].Length )
                    shortest = i;
                else if( axes[i].Length > axes[longest].Length )
                    longest = i;
            }

            if( longest == shortest )
                longest = ( shortest + 1 ) % 3;

            // The indexes 0, 1 and 2 sum to 3, so the remaining index is the middle axis; for
            // example, shortest 2 and longest 0 give middle 1.
            int middle = 3 - shortest - longest;

            // n0 and n1 give the other two indexes in cyclic order, so each cross product follows
            // x = y × z, y = z × x and z = x × y.
            int[] n0 = new int[] { 1, 2, 0 };
            int[] n1 = new int[] { 2, 0, 1 };

            // The shortest axis is rebuilt from the other two, then the middle axis from the
            // longest and the new shortest. This keeps the longest direction and makes all three
            // axes perpendicular. With shortest 2, longest 0 and middle 1, z becomes x × y, then y
            // becomes z × x.
            axes[shortest] = Vector3.Cross( axes[n0[shortest]], axes[n1[shortest]] );
            axes[middle] = Vector3.Cross( axes[n0[middle]], axes[n1[middle]] );
            
            // rebuild the axes

            xaxis = Vector3.Normalize( axes[0] );
            yaxis = Vector3.Normalize( axes[1] );
            zaxis = Vector3.Normalize( axes[2] );

            // write

            m.Row0 = new Vector4( xaxis.X, xaxis.Y, xaxis.Z, 0 );
            // Only the rotation rows are written, and Row3 keeps the translation.
            m.Row1 = new Vector4( yaxis.X, yaxis.Y, yaxis.Z, 0 );
            m.Row2 = new Vector4( zaxis.X, zaxis.Y, zaxis.Z, 0 );
        }

        /// <summary>
        /// Splits from the end on single spaces, so "a b c" gives a, b, c. Two spaces in a row
        /// produce an empty token, which changes the count that Load checks. A line with no spaces
        /// gives a single token.
        /// </summary>
        private static void ExtractStrings( string text, out List<string> strings )
        {
            strings = new List<string>();

            int lastSpaceIdx = 0;
            while( ( lastSpaceIdx = text.LastIndexOf( ' ' ) ) != -1 )
            {
                strings.Insert( 0, text.Substring( lastSpaceIdx + 1 ) );
                text = text.Substring( 0, lastSpaceIdx );
            }

            strings.Insert( 0, text );
        }
    }
}
