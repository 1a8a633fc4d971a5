/*
 * Wraps one GL program built from a vertex stage and a fragment stage, whose sources are read as
 * embedded resources of the running assembly. The constructor only records the two resource names
 * and makes no GL calls. Create must then run with a GL context current to compile, link and bind
 * the program. Activate, GetUniformLocation and Destroy act on the handles that Create stored. A
 * program handle of zero marks the object as not built: before Create, after a failed link and
 * after Destroy.
 */
using OpenTK.Graphics.OpenGL;
using Home.Core.Embedded;

namespace MdlViewer
{
    public class Shader
    {
        public Shader( string vpPathname, string fpPathname )
        {
            m_vpPathname = vpPathname;
            m_fpPathname = fpPathname;
            m_vp = 0;
            m_fp = 0;
            m_p = 0;
        }

        /// <summary>
        /// The finalizer is empty, so the GL objects are released only by an explicit call to
        /// Destroy.
        /// </summary>
        ~Shader()
        {
        }

        public bool IsValid()
        {
            return (m_p != 0);
        }

        public void Destroy()
        {
            GL.DetachShader( m_p, m_vp );
            GL.DetachShader( m_p, m_fp );
            GL.DeleteShader( m_vp );
            GL.DeleteShader( m_fp );
            GL.DeleteProgram( m_p );

            // Zeroing all three handles makes IsValid return false until Create succeeds again.
            m_vp = m_fp = m_p = 0;
        }

        public void Create()
        {
            string vpSource = "";
            vpSource = EmbeddedHelper.ReadEmbeddedContents( System.Reflection.Assembly.GetExecutingAssembly(), m_vpPathname );
            string fpSource = "";
            fpSource = EmbeddedHelper.ReadEmbeddedContents( System.Reflection.Assembly.GetExecutingAssembly(), m_fpPathname );

            m_vp = GL.CreateShader( ShaderType.VertexShader );
            GL.ShaderSource( m_vp, vpSource );
            GL.CompileShader( m_vp );

            m_fp = GL.CreateShader( ShaderType.FragmentShader );
            GL.ShaderSource( m_fp, fpSource );
            GL.CompileShader( m_fp );

            // The program is linked and, if the link succeeds, made current, so Create leaves this
            // program bound. A failed link (including one caused by a stage that did not compile)
            // destroys the program so IsValid reports false.
            m_p = GL.CreateProgram();
            GL.AttachShader( m_p, m_vp );
            GL.AttachShader( m_p, m_fp );
            GL.LinkProgram( m_p );
            int linkStatus;
            GL.GetProgram( m_p, GetProgramParameterName.LinkStatus, out linkStatus );
            if ( linkStatus == 0 )
            {
                Destroy();
                return;
            }
            GL.UseProgram( m_p );

            // The info log is fetched but not acted on.
            string infoLogProg = GL.GetProgramInfoLog( m_p );
        }

        public void Activate()
        {
            GL.UseProgram( m_p );
        }

        public int GetUniformLocation( string name )
        {
            // GL returns -1 when the linked program has no active uniform with this name.
            return GL.GetUniformLocation( m_p, name );
        }

        private string  m_vpPathname;
        private string  m_fpPathname;

        private int     m_vp;
        private int     m_fp;
        private int     m_p;
    }
}
